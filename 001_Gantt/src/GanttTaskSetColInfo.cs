/*
 * Names the list view columns that supply each task field to the Gantt chart, with localized
 * labels for the configuration dialog. Every property is a string, and
 * GanttListViewInfo.RenameListviewColumnName relies on that when it rewrites matches by
 * reflection. GanttDesigner requires IdCol, LevelCol, OrderCol, NameCol and DependsCol. It also
 * requires two of StartCol, EndCol and DurationCol, or all three, depending on the calculation
 * mode. Those checks place no demand on the remaining columns.
 */
using System;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;

namespace Gantt
{
    public class GanttTaskSetColInfo : ICloneable
    {
        /// <summary>
        /// Each label key is looked up in Resource whenever the designer reads the display name.
        /// </summary>
        [ResourcesDisplayName("GanttChartConfigurationSelectIDColumn")]
        public string IdCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectLevelColumn")]
        public string LevelCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectOrderColumn")]
        public string OrderCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectNameColumn")]
        public string NameCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectDependsColumn")]
        public string DependsCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectStartColumn")]
        public string StartCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectEndColumn")]
        public string EndCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectDurationColumn")]
        public string DurationCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectDescriptionColumn")]
        public string DescriptionCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectCodeNameColumn")]
        public string CodeCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectProgressColumn")]
        public string ProgressCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectStartIsMilestoneColumn")]
        public string StartIsMilestoneCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectIsMilestoneColumn")]
        public string EndIsMilestoneCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectActualStartColumn")]
        public string ActualStartCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectActualEndColumn")]
        public string ActualEndCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectActualDurationColumn")]
        public string ActualDurationCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectCollapsedColumn")]
        public string CollapsedCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectStatusColumn")]
        public string StatusCol { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSelectAssigsColumn")]
        public string AssigsCol { get; set; }
        /// <summary>
        /// Cloned with the same plugin helper as the other settings types.
        /// </summary>
        public object Clone()
        {
            return PluginUtilities.CommonClone(this);
        }
    }
}
