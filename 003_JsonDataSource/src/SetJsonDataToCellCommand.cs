/*
 * Describes a command that writes JSON data into cells. Each entry pairs a target cell with a
 * property name, on top of the source cell and path from the shared base. The designer-facing
 * members mirror the list view import command: formula references and search results start with
 * the base entries and then add the targets. Target cells given as formula reference objects are
 * listed for generation.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace JsonDataSource
{
    /// <summary>
    /// Bound to its designer by a type name string, which must match
    /// SetJsonDataToCellCommandDesigner's full name.
    /// </summary>
    [System.ComponentModel.Designer("JsonDataSource.SetJsonDataToCellCommandDesigner, JsonDataSource")]
    [Icon("pack://application:,,,/JsonDataSource;component/Resources/Image/ToCellIcon.png")]
    [ResourcesCategory(nameof(Properties.Resources.Command_Category_ImportExport))]
    public class SetJsonDataToCellCommand : JsonDataSourceCommandBase, IForceGenerateCell
    {
        /// <summary>
        /// Target mappings; every method here treats null as none and skips it.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [ResourcesDisplayName(nameof(Properties.Resources.SetJsonDataToCellCommand_TargetCells))]
        public List<CellInfo> CellInfos { get; set; }

        public override string ToString()
        {
            return Properties.Resources.SetJsonDataToCellCommand_DisplayName;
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
        /// Adds one reference per entry, including entries whose cell is null.
        /// </summary>
        public override IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            foreach (var item in base.GetFormulaReferObjects(location))
            {
                yield return item;
            }
            if (CellInfos != null)
            {
                var cellInfoLocation = location.AppendProperty(Properties.Resources.SetJsonDataToCellCommand_TargetCells);
                foreach (var item in CellInfos)
                {
                    yield return new LocatedObject<object>(item.Cell, cellInfoLocation.AppendProperty(Properties.Resources.SetJsonDataToCellCommand_Cell));
                }
            }
        }

        /// <summary>
        /// Gives two results per entry, the property name and then the cell text; a null cell gives
        /// a null value rather than being skipped.
        /// </summary>
        public override IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            foreach (var result in base.EnumSearchableProperty(location))
            {
                yield return result;
            }
            if (CellInfos != null)
            {
                var cellInfoLocation = location.AppendProperty(Properties.Resources.SetJsonDataToCellCommand_TargetCells);
                foreach (var item in CellInfos)
                {
                    yield return new FindResultItem { Location = cellInfoLocation.AppendProperty(Properties.Resources.SetJsonDataToCellCommand_Property), Value = item.PropertyName };
                    yield return new FindResultItem { Location = cellInfoLocation.AppendProperty(Properties.Resources.SetJsonDataToCellCommand_Cell), Value = item.Cell?.ToString() };
                }
            }
        }

        /// <summary>
        /// Entries whose cell is not a formula reference object, or which give no generation info,
        /// are left out.
        /// </summary>
        public IEnumerable<GenerateCellInfo> GetForceGenerateCells()
        {
            if (CellInfos != null)
            {
                foreach (var item in CellInfos)
                {
                    if (item.Cell is IFormulaReferObject obj)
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
    /// One target mapping, pairing a cell with a property name.
    /// </summary>
    public class CellInfo : ICloneable
    {
        [ResourcesDisplayName(nameof(Properties.Resources.SetJsonDataToCellCommand_Cell))]
        public object Cell { get; set; }

        [ResourcesDisplayName(nameof(Properties.Resources.SetJsonDataToCellCommand_Property))]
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
