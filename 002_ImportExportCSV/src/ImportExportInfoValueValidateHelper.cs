/*
 * Checks an import/export configuration for a list view before it runs. Validate applies fixed
 * rules in order and stops at the first one that fails, returning false with a single localized
 * message. ValidateColumns lazily compares the selected columns against the list view found on the
 * current page and yields one message for each column that does not match it. The two methods are
 * independent and share no state.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ImportExportCSV.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ImportExportCSV
{
    public class ImportExportInfoValueValidateHelper
    {
        /// <summary>
        /// On success the method returns true and error is null. On failure it returns false, and
        /// error holds the message for the earliest rule that broke, so later rules are not
        /// checked.
        /// </summary>
        public static bool Validate(ImportExportInfo importExportInfo, out string error)
        {
            // The null-conditional also routes a null importExportInfo to this branch, so the
            // checks below can dereference it.
            if (string.IsNullOrEmpty(importExportInfo?.ListViewName))
            {
                error = Resources.ImportExportCSVCommandChecker_ListViewCantBeEmpty;
                return false;
            }
            else if (importExportInfo.Columns is null || importExportInfo.Columns.Count <= 0)
            {
                error = Resources.ImportExportCSVCommandChecker_ColumnShouldSelectOneAtLeast;
                return false;
            }
            else if (importExportInfo.Columns.Exists(item => item.ListViewColumnCell is null))
            {
                error = Resources.ImportExportCSVCommandChecker_ListViewColumnCantBeEmpty;
                return false;
            }

            // Columns are grouped by their list view cell, and every key that appears more than
            // once is reported. For example, if two columns both map to cell X, the message lists
            // "X". Several duplicate keys are joined with ", ".
            var duplicateListViewColumns = importExportInfo.Columns.GroupBy(item => item.ListViewColumnCell)
                .Where(group => group.Count() > 1).Select(group => group.Key);
            if (duplicateListViewColumns.Any())
            {
                error = string.Format(Resources.ImportExportCSVCommandChecker_ListViewColumnCantBeDuplicate, string.Join(", ", duplicateListViewColumns));
                return false;
            }

            // At least one primary key column is required when the mode is anything other than Add
            // and the operation is not Export.
            if (importExportInfo.ImportMode != ImportMode.Add && importExportInfo.CSVOperation != CSVOperation.Export
                && importExportInfo.Columns.All(item => !item.IsPrimaryKey))
            {
                error = Resources.ImportExportCSVCommandChecker_PrimaryKeysNotSpecified;
                return false;
            }

            // With a header row, every column needs a non-empty, unique CSV name. Without a
            // header, only imports are checked, and they rely on column indexes instead of names.
            if (importExportInfo.ImportExportHeaderRow)
            {
                if (importExportInfo.Columns.Exists(item => string.IsNullOrEmpty(item.CSVColumnName)))
                {
                    error = Resources.ImportExportCSVCommandChecker_CSVColumnNameCantBeEmpty;
                    return false;
                }

                var duplicateCSVColumnNames = importExportInfo.Columns.GroupBy(item => item.CSVColumnName)
                    .Where(group => group.Count() > 1).Select(group => group.Key);
                if (duplicateCSVColumnNames.Any())
                {
                    error = string.Format(Resources.ImportExportCSVCommandChecker_CSVColumnNameCantBeDuplicate, string.Join(", ", duplicateCSVColumnNames));
                    return false;
                }
            }
            else if (importExportInfo.CSVOperation == CSVOperation.Import)
            {
                // Only the first non-positive index is reported; for example, a column with index
                // 0 yields a message containing 0.
                var invalidColumnIndex = importExportInfo.Columns.FirstOrDefault(item => item.CSVColumnIndex <= 0);
                if (invalidColumnIndex is not null)
                {
                    error = string.Format(Resources.ImportExportCSVCommandChecker_CSVColumnIndexInvalid, invalidColumnIndex.CSVColumnIndex);
                    return false;
                }

                var duplicateCSVColumnIndexes = importExportInfo.Columns.GroupBy(item => item.CSVColumnIndex)
                    .Where(group => group.Count() > 1).Select(group => group.Key);
                if (duplicateCSVColumnIndexes.Any())
                {
                    error = string.Format(Resources.ImportExportCSVCommandChecker_CSVColumnIndexCantBeDuplicate, string.Join(", ", duplicateCSVColumnIndexes));
                    return false;
                }
            }

            error = null;

            return true;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. It yields nothing
        /// when no list view on the current page has the configured name, or when the operation is
        /// Export.
        /// </summary>
        public static IEnumerable<string> ValidateColumns(IBuilderCommandContext context, ImportExportInfo importExportInfo)
        {
            var listViewInfoDesigner = context.EnumAllListViewInfos(context.PageName)
                .FirstOrDefault(l => l.ListViewName == importExportInfo?.ListViewName);

            if (listViewInfoDesigner is null) yield break;

            if (importExportInfo.CSVOperation == CSVOperation.Export) yield break;

            // Template cell positions are turned into string keys so they can be looked up
            // quickly. For example, row 2, column 3 becomes "r=2,c=3".
            HashSet<string> templateCells = new HashSet<string>(listViewInfoDesigner.EnumAllTemplateCells()
                .Select(c => $"r={c.RowIndex},c={c.ColumnIndex}"));

            List<string> columnNames = listViewInfoDesigner.GetAllColumnNames();

            var invalidColumns = importExportInfo.Columns
                .Where(c =>
                {
                    // Cell references are validated by position. A reference whose cell info is
                    // null counts as invalid.
                    if (c.ListViewColumnCell is IFormulaReferObject cell)
                    {
                        var cellInfo = cell.GetGenerateCellInfo();
                        if (cellInfo is null) return true;
                        return !templateCells.Contains($"r={cellInfo.RowIndex},c={cellInfo.ColumnIndex}");
                    }
                    else
                    {
                        // Other values are matched by their text against the list view's column
                        // names, ignoring case.
                        string colName = c.ListViewColumnCell?.ToString();
                        return !columnNames.Contains(colName, StringComparer.InvariantCultureIgnoreCase);
                    }
                });
            foreach (var invalidColumn in invalidColumns)
            {
                yield return string.Format(Resources.ImportExportCSVCommandChecker_ColumnInvalid, invalidColumn.ListViewColumnCell?.ToString());
            }
        }
    }
}
