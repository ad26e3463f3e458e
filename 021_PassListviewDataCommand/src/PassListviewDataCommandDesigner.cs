/*
 * Checks the command's settings in the designer and keeps its column references up to date.
 * CheckCommandErrors validates the source side first and then the target side. Both sides turn a
 * formula reference into a page, a list-view name and a list-view description through
 * GetListViewInfo. Each column pair is then checked in one of two ways: a cell reference must lie
 * in that same list view, and a string must name one of its columns. The rename and list-view-name
 * members use the same resolution, working through the context stored by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.CellTypes;


namespace PassListviewDataCommand
{
    // This design object is also set on a Command in the metadata storage,
    // and is responsible for checking the configuration of the Forguncy command in the designer.
    internal class PassListviewDataCommandDesigner : CommandDesigner<PassListviewDataCommand>, ICommandChecker, IReferenceListViewColumn, IReferenceListView
    {
        // read user input information
        private IBuilderCommandContext _context;

        // The constructor in this example writes the IBuilderCommandContext passed by the Forguncy designer to the field.
        public PassListviewDataCommandDesigner(IBuilderCommandContext context)
        {
            // The rename and enumeration members take no context argument, so they all depend on
            // this stored context.
            _context = context;
        }

        /// <summary>
        /// Supplies the custom editor for the column pairs in place of the default property
        /// editing.
        /// </summary>
        public override ICommandEditor GetCommandEditor(IBuilderCommandContext context)
        {
            return new PassValueItemsEditor(context);
        }

        /// <summary>
        /// A null or empty pair list gives no errors at all, so Source and Target go unchecked in
        /// that case. A Source that is missing or not a reference has a null PageName, which fails
        /// the page comparison unless the context page is also null.
        /// </summary>
        public IEnumerable<ForguncyErrorInfo> CheckCommandErrors(IBuilderCommandContext context)
        {
            if (Command.PassValueItems != null)
            {
                if (Command.PassValueItems.Count == 0) yield break;

                List<object> sourceCells = Command.PassValueItems?.Select(i => i.SourceCell).ToList();
                List<object> targetCells = Command.PassValueItems?.Select(i => i.TargetCell).ToList();

                // 如果源不是当前页面的cell
                if ((Command.Source as IFormulaReferObject)?.PageName != context.PageName)
                {
                    yield return new ForguncyErrorInfo { Message = Properties.Resources.Command_Error_SourceNotInCurrentPage };
                }

                foreach (var e in IsAllSourceCellInSameCellType(sourceCells, context, Command.Source))
                {
                    yield return e;
                }

                foreach (var e in IsAllTargetCellInSameCellType(targetCells, context, Command.Target))
                {
                    yield return e;
                }
            }
        }

        /// <summary>
        /// When Source is not a reference, or resolves to no list view, a single error is returned
        /// and no pair is checked. Otherwise each pair's SourceCell is checked on its own, so
        /// several pairs can give several errors.
        /// </summary>
        private static IEnumerable<ForguncyErrorInfo> IsAllSourceCellInSameCellType(List<object> cells, IBuilderCommandContext context, object formulaObject)
        {
            if (!(formulaObject is IFormulaReferObject))
            {
                yield return new ForguncyErrorInfo { Message = Properties.Resources.Command_Error_Source };
            }
            else
            {
                (string pageName, string listviewName, IListViewInfoDesigner listViewInfo) = GetListViewInfo((IFormulaReferObject) formulaObject, context);

                if (listViewInfo == null)
                {
                    yield return new ForguncyErrorInfo { Message = Properties.Resources.Command_Error_Source };
                }
                else
                {
                    for (int i = 0; i < cells.Count; i++)
                    {
                        if (cells[i] is IFormulaReferObject columnObject)
                        {
                            var pageName1 = columnObject.PageName;
                            var columnListViewInfo = context.GetCell(columnObject)?.ListViewInfo;

                            // For example, if Source resolves to list view LV1 on page P, a pair
                            // cell that lies in LV2 on P fails here, and so does a cell that
                            // belongs to no list view.
                            if (pageName1 == null || columnListViewInfo == null || pageName1 != pageName || columnListViewInfo.ListViewName != listviewName)
                            {
                                yield return new ForguncyErrorInfo { Message = string.Format(Properties.Resources.Command_Error_SourceColumn_FormulaError, columnObject, formulaObject) };
                            }
                        }
                        else
                        {
                            foreach (var e in IsColumnNameValid(cells[i], listViewInfo, formulaObject, true))
                            {
                                yield return e;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the source check, a null Target is allowed. In that case the resolution returns
        /// nulls and the target list view is taken from the pairs themselves.
        /// </summary>
        private static IEnumerable<ForguncyErrorInfo> IsAllTargetCellInSameCellType(List<object> cells, IBuilderCommandContext context, object formulaObject)
        {
            if (!(formulaObject is IFormulaReferObject) && formulaObject != null)
            {
                yield return new ForguncyErrorInfo { Message = Properties.Resources.Command_Error_Target };
            }
            else
            {
                (string pageName, string listviewName, IListViewInfoDesigner listViewInfo) = GetListViewInfo(formulaObject, context);

                if (formulaObject != null && listViewInfo == null)
                {
                    yield return new ForguncyErrorInfo { Message = Properties.Resources.Command_Error_Target };
                }
                else
                {
                    for (int i = 0; i < cells.Count; i++)
                    {
                        if (cells[i] is IFormulaReferObject columnObject)
                        {
                            var pageName1 = columnObject.PageName;
                            var columnListViewInfo = context.GetCell(columnObject)?.ListViewInfo;

                            // The adoption only happens while both names are still null, as when
                            // Target is null. For pairs [cell in LV1, "Name", cell in LV2], the
                            // first pair fixes LV1, "Name" is then checked against LV1's columns,
                            // and the third pair fails. A string pair that comes before any cell
                            // reference is checked without a list view, so only its type and
                            // emptiness are tested.
                            if (pageName1 != null && columnListViewInfo != null && pageName == null && listviewName == null)
                            {
                                pageName = pageName1;
                                listviewName = columnListViewInfo.ListViewName;
                                listViewInfo = context.EnumAllListViewInfos(pageName)?.FirstOrDefault(l => l.ListViewName == listviewName);
                            }

                            if (pageName1 == null || columnListViewInfo == null || pageName1 != pageName || columnListViewInfo.ListViewName != listviewName)
                            {
                                // The message shows the serialized target reference when there is
                                // one, and otherwise the raw Target value, which may be null.
                                yield return new ForguncyErrorInfo { Message = string.Format(Properties.Resources.Command_Error_TargetColumn_FormulaError, columnObject, (formulaObject as IFormulaReferObject)?.SerializeProperty ?? formulaObject) };
                            }
                        }
                        else
                        {
                            foreach (var e in IsColumnNameValid(cells[i], listViewInfo, formulaObject, false))
                            {
                                yield return e;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives at most one error, checked in this order: the value is not a string, the string is
        /// empty, the name is not a column. The column test is skipped when listViewInfo is null.
        /// </summary>
        private static IEnumerable<ForguncyErrorInfo> IsColumnNameValid(object cell, IListViewInfoDesigner listViewInfo, object parent, bool isSource)
        {
            if (!(cell is string columnStr))
            {
                yield return new ForguncyErrorInfo { Message = isSource ? Properties.Resources.Command_Error_SourceColumn_NameInvalid : Properties.Resources.Command_Error_TargetColumn_NameInvalid };
            }
            else if (string.IsNullOrEmpty(columnStr))
            {
                yield return new ForguncyErrorInfo { Message = isSource ? Properties.Resources.Command_Error_SourceColumn_NameEmpty : Properties.Resources.Command_Error_TargetColumn_NameEmpty };
            }
            else if (listViewInfo != null && !listViewInfo.GetAllColumnNames().Contains(columnStr))
            {
                yield return new ForguncyErrorInfo { Message = isSource ? string.Format(Properties.Resources.Command_Error_SourceColumn_NameError, columnStr, parent) : string.Format(Properties.Resources.Command_Error_TargetColumn_NameError, columnStr, (parent as IFormulaReferObject)?.SerializeProperty ?? parent) };
            }
        }

        /// <summary>
        /// A cell whose type uses a data-source list view and also refers to list views gets its
        /// name from the enabled data source, or else from the first of its own list-view names.
        /// Every other cell takes the name from its own ListViewInfo. With filterRepeater set, such
        /// data-source cells give all nulls, and a value that is not a reference always gives all
        /// nulls.
        /// </summary>
        private static (string pageName, string listviewName, IListViewInfoDesigner listViewInfo) GetListViewInfo(object formulaObject, IBuilderCommandContext context, bool filterRepeater = false)
        {
            if (formulaObject is IFormulaReferObject formu)
            {
                var isDataSourceListview = false;

                var pageName = (formu as IFormulaReferObject)?.PageName;

                string listviewName = null;

                var cellInfo = context.GetCell(formu);

                if (cellInfo is ICellInfo withType)
                {
                    if (withType.CellType is ISupportDataSourceListview supportDataSource)
                    {
                        if (supportDataSource is IReferenceListView referenceListView)
                        {
                            var resultListViewName = supportDataSource.IsDataSourceEnabled
                                ? supportDataSource.DataSourceListviewName
                                : referenceListView.GetListViewNames()?.FirstOrDefault();

                            listviewName = resultListViewName;

                            isDataSourceListview = true;
                        }
                        else
                        {
                            listviewName = cellInfo?.ListViewInfo?.ListViewName;
                        }
                    }
                    else
                    {
                        listviewName = cellInfo?.ListViewInfo?.ListViewName;
                    }
                }
                else
                {
                    listviewName = cellInfo?.ListViewInfo?.ListViewName;
                }

                if (isDataSourceListview && filterRepeater)
                {
                    return (null, null, null);
                }

                // The description is searched for by name among the page's list views, so it can
                // be null even when a name was found.
                var listViewInfo = context.EnumAllListViewInfos(pageName)?.FirstOrDefault(l => l.ListViewName == listviewName);

                return (pageName, listviewName, listViewInfo);
            }

            return (null, null, null);
        }

        #region 实现 IReferenceListView 接口

        /// <summary>
        /// 参照表和列改名时会被调用，用于刷新内存中的参照
        /// </summary>
        /// <param name="listviewName"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public void RenameListviewColumnName(string listviewName, string oldName, string newName)
        {
            // Only column-name strings equal to oldName are replaced, and cell references are left
            // alone. The source pass and the target pass are independent, so when both sides
            // resolve to the renamed list view, both columns are updated.
            var sourceListviewName = GetListViewInfo(Command.Source, _context).listviewName;
            
            if (Equals(listviewName, sourceListviewName))
            {
                foreach (var passValueItem in Command.PassValueItems)
                {
                    var sourceCell = passValueItem.SourceCell;

                    if (sourceCell is string && Equals(oldName, sourceCell))
                    {
                        passValueItem.SourceCell = newName;
                    }
                }
            }

            // 远程绑定，修改目标表的时候
            {
                var targetListviewName = GetListViewInfo(Command.Target, _context).listviewName;
                
                if (Equals(listviewName, targetListviewName))
                {
                    foreach (var passValueItem in Command.PassValueItems)
                    {
                        var targetCell = passValueItem.TargetCell;

                        if (targetCell is string && Equals(oldName, targetCell))
                        {
                            passValueItem.TargetCell = newName;
                        }
                    }
                }
            }
        }

#pragma warning disable 618
        public IEnumerable<string> GetListViewNames()
        {
            // Passing true leaves out list views that come from a data source. A name that is null
            // or empty is not yielded, and the same name can come out twice when source and target
            // share a list view.
            var listviewName = GetListViewInfo(Command.Source, _context, true).listviewName;

            var targetListviewName = GetListViewInfo(Command.Target, _context, true).listviewName;

            if (!string.IsNullOrEmpty(listviewName))
            {
                yield return listviewName;
            }

            if (!string.IsNullOrEmpty(targetListviewName))
            {
                yield return targetListviewName;
            }
        }
#pragma warning restore 618

        /// <summary>
        /// 获取引用的列的信息
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ICellInfoBase> EnumListViewCellInfos()
        {
            // Yields whatever GetCell returns for each reference, source first and then target.
            // Sides that are not formula references are skipped.
            if (Command.Source is IFormulaReferObject sourceObject)
            {
                yield return _context.GetCell(sourceObject);
            }
            if (Command.Target is IFormulaReferObject targetObject)
            {
                yield return _context.GetCell(targetObject);
            }
        }

        public void RenameListviewName(string oldName, string newName)
        {
            // 数据源中选择的不重命名
        }

        #endregion
    }
}
