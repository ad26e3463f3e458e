/*
 * Configures a designer command for CSV import or export, with every setting held in one
 * ImportExportInfo. Beyond those settings, the class answers the designer's interfaces. It reports
 * the list view it uses and follows renames of that list view, its columns and resource names. It
 * exposes settings that hold formulas, as well as searchable values, to the designer. It renames
 * the info label in diffs when exporting. It forces cell generation for import target columns. It
 * runs a one-time upgrade of the qualifier settings.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ImportExportCSV.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ImportExportCSV
{
    /// <summary>
    /// The designer type named here supplies the editor and the error checks. The category text is
    /// looked up by resource key.
    /// </summary>
    [IconAttribute("pack://application:,,,/ImportExportCSV;component/Resources/Icon.png")]
    [Designer("ImportExportCSV.ImportExportCSVDesigner, ImportExportCSV")]
    [ResourcesCategory("Command_Category_ImportExport")]
    public class ImportExportCSV : Command, IReferenceListView, IReferenceFormula, IPropertySearchable, IReferenceListViewColumn, ISupportDiff, IForceGenerateCell, ISupportUpgrade, IReferenceResource
    {
        /// <summary>
        /// A fresh command always starts with an empty settings object. The setter can still
        /// replace it, which is why several members check it for null.
        /// </summary>
        public ImportExportCSV()
        {
            ImportExportInfo = new ImportExportInfo();
        }

        [ResourceDisplayName("Diff_ImportInfo")]
        public ImportExportInfo ImportExportInfo
        {
            get;
            set;
        }

        /// <summary>
        /// The command may be placed on worksheets and inside event blocks.
        /// </summary>
        public override CommandScope GetCommandScope()
        {
            return CommandScope.Worksheet | CommandScope.EventBlock;
        }

        /// <summary>
        /// Yields at most one name, and nothing when no list view is chosen.
        /// </summary>
        public IEnumerable<string> GetListViewNames()
        {
            if (!string.IsNullOrEmpty(ImportExportInfo?.ListViewName))
                yield return ImportExportInfo.ListViewName;
        }

        /// <summary>
        /// Only an exact match on the old name is renamed.
        /// </summary>
        public void RenameListviewName(string oldName, string newName)
        {
            if (ImportExportInfo != null && ImportExportInfo.ListViewName == oldName)
            {
                ImportExportInfo.ListViewName = newName;
            }
        }

        public void RenameListviewColumnName(string listviewName, string oldName, string newName)
        {
            // Column renames for any other list view are ignored.
            if (!Equals(listviewName, ImportExportInfo?.ListViewName))
            {
                return;
            }

            if (this.ImportExportInfo.Columns != null)
            {
                foreach (var item in this.ImportExportInfo.Columns)
                {
                    // The column cell is typed object, so object.Equals decides whether it matches
                    // the old column name. Only a value equal to that name is replaced.
                    if (Equals(oldName, item.ListViewColumnCell))
                    {
                        item.ListViewColumnCell = newName;
                    }
                }
            }
        }

        /// <summary>
        /// Every setting that holds a formula object is yielded together with its property path, so
        /// formula references can be found and updated there. Plain values are skipped.
        /// </summary>
        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            if (ImportExportInfo != null)
            {
                if (this.ImportExportInfo.Columns != null)
                {
                    foreach (var item in this.ImportExportInfo.Columns)
                    {
                        // All column entries share the same Columns property path.
                        if (item.ListViewColumnCell is IFormulaReferObject)
                        {
                            yield return new LocatedObject<object>(item.ListViewColumnCell, location.AppendProperty(Properties.Resources.ImportExportCSVCommand_Columns));
                        }
                    }
                }

                if (this.ImportExportInfo.ColumnDelimiter is IFormulaReferObject formulaColumnDelimiter)
                { 
                    yield return new LocatedObject<object>(formulaColumnDelimiter, location.AppendProperty(Properties.Resources.ColumnDelimiterSelect));
                }

                if (this.ImportExportInfo.LineDelimiter is IFormulaReferObject formulaLineDelimiter)
                {
                    yield return new LocatedObject<object>(formulaLineDelimiter, location.AppendProperty(Properties.Resources.LineDelimiterSelect));
                }

                if (this.ImportExportInfo.EncodingType is IFormulaReferObject formulaEncodingType)
                {
                    yield return new LocatedObject<object>(formulaEncodingType, location.AppendProperty(Properties.Resources.EncodingTypeSelect));
                }

                if (this.ImportExportInfo.TextQualifier is IFormulaReferObject formulaTextQualifier)
                {
                    yield return new LocatedObject<object>(formulaTextQualifier, location.AppendProperty(Properties.Resources.TextQualifier));
                }

                if (this.ImportExportInfo.ExportFileName is IFormulaReferObject formulaEexportFileName)
                {
                    yield return new LocatedObject<object>(formulaEexportFileName, location.AppendProperty(Properties.Resources.ExportCSV_FileName));
                }

                if (this.ImportExportInfo.FileExtension is IFormulaReferObject fileExtension)
                {
                    yield return new LocatedObject<object>(fileExtension, location.AppendProperty(Properties.Resources.ImportExportCSV_FileExtension));
                }
            }
        }

        /// <summary>
        /// The list view name is yielded only when it is set, and the alert message only when
        /// alerts are on. Delimiters, encoding, qualifier and extension are always yielded, with a
        /// null Value when they are unset. Null column entries are skipped.
        /// </summary>
        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            if (ImportExportInfo != null)
            {
                if (!string.IsNullOrEmpty(ImportExportInfo.ListViewName))
                    yield return new FindResultItem() { Location = location.AppendProperty(Properties.Resources.ListViewColumnsEditor_ListViewName), Value = ImportExportInfo.ListViewName };

                if (ImportExportInfo.IsAlert)
                    yield return new FindResultItem() { Location = location.AppendProperty(Properties.Resources.AlertTheSuccessMessageDialog), Value = ImportExportInfo.AlertMessage };

                yield return new FindResultItem() { Location = location.AppendProperty(Properties.Resources.ColumnDelimiterSelect), Value = ImportExportInfo.ColumnDelimiter?.ToString() };
                yield return new FindResultItem() { Location = location.AppendProperty(Properties.Resources.LineDelimiterSelect), Value = ImportExportInfo.LineDelimiter?.ToString() };
                yield return new FindResultItem() { Location = location.AppendProperty(Properties.Resources.EncodingTypeSelect), Value = ImportExportInfo.EncodingType?.ToString() };
                yield return new FindResultItem() { Location = location.AppendProperty(Properties.Resources.TextQualifier), Value = ImportExportInfo.TextQualifier?.ToString() };
                yield return new FindResultItem() { Location = location.AppendProperty(Properties.Resources.ImportExportCSV_FileExtension), Value = ImportExportInfo.FileExtension?.ToString() };

                if (this.ImportExportInfo.Columns != null)
                {
                    foreach (var columnInfo in ImportExportInfo.Columns)
                    {
                        if (columnInfo != null)
                        {
                            yield return new FindResultItem() { Location = location.AppendProperty(Properties.Resources.ListViewColumnsEditor_ListViewColumnHeader_Columns), Value = columnInfo.ListViewColumnCell?.ToString() };
                            // Each column reports either its CSV name or its CSV index, as chosen
                            // by ImportExportHeaderRow, never both.
                            if (ImportExportInfo.ImportExportHeaderRow)
                                yield return new FindResultItem() { Location = location.AppendProperty(Properties.Resources.ListViewColumnsEditor_ListViewColumnHeader_CSVColumnName), Value = columnInfo.CSVColumnName?.ToString() };
                            else
                                yield return new FindResultItem() { Location = location.AppendProperty(Properties.Resources.ListViewColumnsEditor_ListViewColumnHeader_CSVColumnIndex), Value = columnInfo.CSVColumnIndex.ToString() };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The resource command name is used as the display text.
        /// </summary>
        public override string ToString()
        {
            return Properties.Resources.CommandName;
        }

        /// <summary>
        /// When exporting, the diff relabels the import-info property with export wording. Imports
        /// get an empty property list.
        /// </summary>
        public DiffUpdateInfo GetDiffUpdateInfo()
        {
            var diffUpdateInfo = new DiffUpdateInfo()
            {
                Properties = new List<DiffUpdatePropertyInfo>(),
            };

            if (this.ImportExportInfo.CSVOperation == CSVOperation.Export)
            {
                diffUpdateInfo.Properties = diffUpdateInfo.Properties.Append(new DiffUpdatePropertyInfo()
                {
                    PropertyName = Properties.Resources.Diff_ImportInfo,
                    NewPropertyName = Properties.Resources.Diff_ExportInfo,
                });
            }

            return diffUpdateInfo;
        }

        public IEnumerable<GenerateCellInfo> GetForceGenerateCells()
        {
            // Only import commands force cells. For each column whose cell is a formula object,
            // its non-null generate-cell info is yielded.
            if (this.ImportExportInfo.CSVOperation == CSVOperation.Import && this.ImportExportInfo.Columns != null)
            {
                foreach (var columnInfo in this.ImportExportInfo.Columns)
                {
                    var formulaReferrObject = columnInfo?.ListViewColumnCell as IFormulaReferObject;
                    if (formulaReferrObject != null)
                    {
                        var geneateCellInfo = formulaReferrObject.GetGenerateCellInfo();
                        if (geneateCellInfo != null)
                        {
                            yield return geneateCellInfo;
                        }
                    }
                }
            }
        }

        public void Upgrade(ISupportUpgradeContext context)
        {
            // The flag makes this migration run at most once per command. UseQualifierForAllFields
            // itself stays true.
            if (this.ImportExportInfo.UseQualifierForAllFields && !ImportExportInfo.HasMigrateUseQualifierForAllFields)
            {
                this.ImportExportInfo.HasMigrateUseQualifierForAllFields = true;
                this.ImportExportInfo.UseQualifierForCustomFields = true;

                // Every existing column is marked for the qualifier, which matches the earlier
                // apply-to-all behaviour through the custom-fields option.
                foreach (var item in this.ImportExportInfo.Columns)
                {
                    item.IsTextQualifierDecision = true;
                }
            }
        }

        /// <summary>
        /// Only values starting with "~" are reported as resource references: CSV column names, and
        /// the alert message when alerts are on.
        /// </summary>
        public IEnumerable<LocatedObject<string>> GetResources(LocationIndicator location)
        {
            foreach (var columnInfo in ImportExportInfo.Columns)
            {
                if (!string.IsNullOrEmpty(columnInfo.CSVColumnName) && columnInfo.CSVColumnName.StartsWith("~"))
                {
                    yield return new LocatedObject<string>(columnInfo.CSVColumnName,
                        location.AppendProperty(Properties.Resources.CSVCloumnSettings_Diff).AppendProperty(Properties.Resources.ListViewColumnsEditor_ListViewColumnHeader_CSVColumnName));
                }
            }

            if (ImportExportInfo.IsAlert && !string.IsNullOrEmpty(ImportExportInfo.AlertMessage) && ImportExportInfo.AlertMessage.StartsWith("~"))
            {
                yield return new LocatedObject<string>(ImportExportInfo.AlertMessage, location.AppendProperty(Properties.Resources.AlertTheSuccessMessageDialog));
            }
        }

        /// <summary>
        /// Renames any exact match in the CSV column names and the alert message. Unlike
        /// GetResources, it does not check the "~" prefix or IsAlert.
        /// </summary>
        public void RenameResourceName(string oldName, string newName)
        {
            foreach (var columnInfo in ImportExportInfo.Columns)
            {
                if (columnInfo.CSVColumnName == oldName)
                {
                    columnInfo.CSVColumnName = newName;
                }
            }
            if (ImportExportInfo.AlertMessage == oldName)
            {
                ImportExportInfo.AlertMessage = newName;
            }
        }
    }
}
