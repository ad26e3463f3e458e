/*
 * Supplies the editor for the list view import command and checks its column mappings against the
 * list view it names on the current page. The check ends with no errors when that list view is not
 * found on the page or when there are no mappings. Otherwise each mapping is tested in one of two
 * ways. A cell reference must resolve to a template cell of the list view. Any other value is
 * compared as text with the list view's column names.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using JsonDataSource.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JsonDataSource
{
    class ImportJsonDataToListviewCommandDesigner : CommandDesigner<ImportJsonDataToListviewCommand>, ICommandChecker
    {
        public override ICommandEditor GetCommandEditor(IBuilderCommandContext context)
        {
            return new ImportJsonDataToListviewCommandEditor(context);
        }

        public IEnumerable<ForguncyErrorInfo> CheckCommandErrors(IBuilderCommandContext context)
        {
            //1. 检查 Listview
            var listview = context.EnumAllListViewInfos(context.PageName).FirstOrDefault(l => l.ListViewName == Command.Listview);
            // The list view is found by exact name; when none matches, nothing is reported.
            if (listview == null)
            {
                yield break;
            }

            if (Command.ListviewColumnInfos == null)
            {
                yield break;
            }

            //2. 检查 Listview 列
            var columnNames = listview.GetAllColumnNames();
            var templateCells = listview.EnumAllTemplateCells().ToList();
            foreach (var item in Command.ListviewColumnInfos)
            {
                if (item.ListViewColumnCell is IFormulaReferObject formulaReferObject)
                {
                    if (!IsColumnCellInListview(formulaReferObject, templateCells))
                    {
                        yield return new ForguncyErrorInfo
                        {
                            ErrorType = ForguncyErrorType.Error,
                            Message = string.Format(Properties.Resources.ImportJsonDataToListviewCommand_Error_WrongColumnCell, item.ListViewColumnCell.ToString(), Command.Listview)
                        };
                    }
                }
                else
                {
                    string listviewColumnName = item.ListViewColumnCell?.ToString();

                    // Names match ignoring case, so "Price" passes for a column named "price"; a
                    // null column list rejects every name.
                    if (columnNames == null || !columnNames.Contains(listviewColumnName, StringComparer.InvariantCultureIgnoreCase))
                    {
                        yield return new ForguncyErrorInfo
                        {
                            ErrorType = ForguncyErrorType.Error,
                            Message = string.Format(Properties.Resources.ListviewEditor_Error_WrongColumnName, listviewColumnName)
                        };
                    }
                }
            }
        }

        private bool IsColumnCellInListview(IFormulaReferObject obj, List<ICellInfoBase> templateCells)
        {
            if (obj == null)
            {
                return true;
            }

            GenerateCellInfo info = obj.GetGenerateCellInfo();
            if (info == null)
            {
                // A reference that gives no generation info cannot be placed, so it counts as
                // outside the list view.
                return false;
            }

            // The reference is inside the list view when some template cell has the same row and
            // column index.
            if (templateCells.FirstOrDefault(c => c.RowIndex == info.RowIndex && c.ColumnIndex == info.ColumnIndex) == null)
            {
                return false;
            }
            return true;
        }
    }
}
