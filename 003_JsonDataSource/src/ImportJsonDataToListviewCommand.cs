/*
 * Describes a command that fills a list view from JSON. It names the target list view and maps
 * each listed column, given as a cell reference or a column name, to a property name. The other
 * members serve the designer. They report formula references and searchable values, expose and
 * rename the referenced list view and its column names, and list cells that must be generated.
 * Each override first yields what the shared base returns and then adds this command's own
 * entries.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace JsonDataSource
{
    /// <summary>
    /// The designer is bound by a type name string, so renaming
    /// ImportJsonDataToListviewCommandDesigner or its namespace means changing this text too.
    /// </summary>
    [System.ComponentModel.Designer("JsonDataSource.ImportJsonDataToListviewCommandDesigner, JsonDataSource")]
    [Icon("pack://application:,,,/JsonDataSource;component/Resources/Image/ToListviewIcon.png")]
    [ResourcesCategory(nameof(Properties.Resources.Command_Category_ImportExport))]
    public class ImportJsonDataToListviewCommand : JsonDataSourceCommandBase, IReferenceListView, IForceGenerateCell, IReferenceListViewColumn
    {
        /// <summary>
        /// Name of the target list view; when it is null or empty, search and name enumeration skip
        /// it.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [ResourcesDisplayName(nameof(Properties.Resources.ImportJsonDataToListviewCommand_Listview))]
        public string Listview { get; set; }

        /// <summary>
        /// One entry per mapped column; every method here treats null as having no mappings.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [ResourcesDisplayName(nameof(Properties.Resources.ImportJsonDataToListviewCommand_Columns))]
        public List<ListviewColumnInfo> ListviewColumnInfos { get; set; }

        public override string ToString()
        {
            return Properties.Resources.ImportJsonDataToListviewCommand_DisplayName;
        }

        public override CommandScope GetCommandScope()
        {
            return CommandScope.ClientCommand
                | CommandScope.ServerCommand
                | CommandScope.ClientEvent
                | CommandScope.ModalPageEvent
                | CommandScope.MobileClientEvent;
        }

        /// <summary>
        /// Only the cell objects are reported, one per mapping, under the Columns location,
        /// including cells that are null or plain names.
        /// </summary>
        public override IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            foreach (var item in base.GetFormulaReferObjects(location))
            {
                yield return item;
            }

            if (ListviewColumnInfos != null)
            {
                var columnsLocation = location.AppendProperty(Properties.Resources.ImportJsonDataToListviewCommand_Columns);
                foreach (var item in ListviewColumnInfos)
                {
                    yield return new LocatedObject<object>(item.ListViewColumnCell, columnsLocation.AppendProperty(Properties.Resources.ImportJsonDataToListviewCommand_Columns_Column));
                }
            }
        }

        /// <summary>
        /// Each mapping yields two results, its property name and its cell as text, so three
        /// mappings add six entries after the list view name.
        /// </summary>
        public override IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            foreach (var result in base.EnumSearchableProperty(location))
            {
                yield return result;
            }

            if (!string.IsNullOrEmpty(Listview))
            {
                yield return new FindResultItem { Location = location.AppendProperty(Properties.Resources.ImportJsonDataToListviewCommand_Listview), Value = Listview };
            }

            if (ListviewColumnInfos != null)
            {
                var columnsLocation = location.AppendProperty(Properties.Resources.ImportJsonDataToListviewCommand_Columns);

                foreach (var item in ListviewColumnInfos)
                {
                    yield return new FindResultItem
                    {
                        Location = columnsLocation.AppendProperty(Properties.Resources.ImportJsonDataToListviewCommand_Columns_Property),
                        Value = item.PropertyName
                    };
                    yield return new FindResultItem
                    {
                        Location = columnsLocation.AppendProperty(Properties.Resources.ImportJsonDataToListviewCommand_Columns_Column),
                        Value = item.ListViewColumnCell?.ToString()
                    };
                }
            }
        }

        /// <summary>
        /// Yields at most one name, because the command targets a single list view.
        /// </summary>
        public IEnumerable<string> GetListViewNames()
        {
            if (!string.IsNullOrEmpty(Listview))
            {
                yield return Listview;
            }
        }

        /// <summary>
        /// Matching is an exact, case-sensitive string comparison.
        /// </summary>
        public void RenameListviewName(string oldName, string newName)
        {
            if (Listview == oldName)
            {
                Listview = newName;
            }
        }

        /// <summary>
        /// Renames only mappings that hold the old name as a string value. A mapping holding a cell
        /// reference object never equals a string and stays unchanged. If oldName is null, mappings
        /// with a null cell take newName.
        /// </summary>
        public void RenameListviewColumnName(string listviewName, string oldName, string newName)
        {
            // A rename inside a different list view must not touch these mappings.
            if (!object.Equals(listviewName, Listview))
            {
                return;
            }

            if (ListviewColumnInfos != null)
            {
                foreach (var item in ListviewColumnInfos)
                {
                    if (object.Equals(oldName, item.ListViewColumnCell))
                    {
                        item.ListViewColumnCell = newName;
                    }
                }
            }
        }

        /// <summary>
        /// Only mappings whose cell is a formula reference object that resolves to generation info
        /// contribute; column-name strings yield nothing.
        /// </summary>
        public IEnumerable<GenerateCellInfo> GetForceGenerateCells()
        {
            if (ListviewColumnInfos != null)
            {
                foreach (var item in ListviewColumnInfos)
                {
                    if (item.ListViewColumnCell is IFormulaReferObject obj)
                    {
                        GenerateCellInfo generateCellInfo = obj.GetGenerateCellInfo();
                        if (generateCellInfo != null)
                        {
                            yield return generateCellInfo;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pairs one list view column, given as a cell reference or a column name, with a property
    /// name.
    /// </summary>
    public class ListviewColumnInfo : ICloneable
    {
        [ResourcesDisplayName(nameof(Properties.Resources.ImportJsonDataToListviewCommand_Columns_Column))]
        public object ListViewColumnCell { get; set; }

        [ResourcesDisplayName(nameof(Properties.Resources.ImportJsonDataToListviewCommand_Columns_Property))]
        public string PropertyName { get; set; }

        /// <summary>
        /// Cloning goes through the platform's shared helper.
        /// </summary>
        public object Clone()
        {
            return PluginUtilities.CommonClone(this);
        }
    }
}
