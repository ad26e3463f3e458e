/*
 * Defines the Gantt chart cell placed on pages, with its list view, task commands, holiday source,
 * calculation mode, button bar and read-only settings. List view queries and renames are passed to
 * GanttListViewInfo and do nothing when it is absent. Upgrade turns older calendar table settings
 * into a binding source in HolidayInfo, and the designer shows HolidayInfo only while
 * CustomHoliday is on.
 */
using Gantt.Model;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.Plugin.Attributes;
using System.Collections.Generic;
using System.ComponentModel;

namespace Gantt
{
    [Icon("pack://application:,,,/Gantt;component/Resources/Icon.png")]
    [Designer("Gantt.GanttDesigner, Gantt")]
    [ResourcesCategory("CellType_Category_Data")]
    public class GanttCellType : CellType, IReferenceListView, IReferenceListViewColumn, IReferenceCommand, ISupportUpgrade
    {
        /// <summary>
        /// These defaults match the DefaultValue attributes below, so a new cell and a deserialized
        /// cell without these values agree.
        /// </summary>
        public GanttCellType()
        {
            ReadOnly = false;
            ShowButtonBar = true;
            InitialCalculationMode = InitialCalculationMode.UseStartAndDuration;
        }

        [ResourcesDisplayName("DesignGanttChartConfigurationDisplayName")]
        [DefaultValue(null)]
        public GanttListViewInfo GanttListViewInfo { get; set; }

        [ResourcesDisplayName("DesignTaskCommandConfigurationDisplayName")]
        [DefaultValue(null)]
        public List<Command> TaskCommandList { get; set; }

        /// <summary>
        /// Hidden and left out of diff JSON; it is read only by Upgrade, which converts it and then
        /// clears it.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [DiffJsonIgnore]
        public GanttCalendarInfo GanttCalendarInfo { get; set; }

        [ResourcesDisplayName(nameof(CustomHoliday))]
        [DefaultValue(false)]
        [BoolProperty]
        public bool CustomHoliday { get; set; }

        /// <summary>
        /// Typed as object so it can hold the binding source produced by the upgrade context.
        /// </summary>
        [ResourcesDisplayName("DesignCalendarConfigurationDisplayName")]
        [DefaultValue(null)]
        [DiffTypeNameIgnore]
        public object HolidayInfo { get; set; }

        /// <summary>
        /// Chooses which of the start, end and duration columns the designer requires;
        /// GanttDesigner checks it.
        /// </summary>
        [ResourcesDisplayName(nameof(InitialCalculationMode))]
        [DefaultValue(InitialCalculationMode.UseStartAndDuration)]
        [DiffJsonIgnore]
        public InitialCalculationMode InitialCalculationMode { get; set; }

        [ResourcesCategoryHeader("DesignAppearanceCategoryHeader")]
        [ResourcesDisplayName("DesignShowButtonBarDisplayName")]
        [DefaultValue(true)]
        public bool ShowButtonBar { get; set; }

        [ResourcesCategoryHeader("DesignMiscCategoryHeader")]
        [ResourcesDisplayName("DesignReadOnlyDisplayName")]
        [DefaultValue(false)]
        public bool ReadOnly { get; set; }

        public override string ToString()
        {
            return Resource.DesignPluginName;
        }

        public IEnumerable<string> GetListViewNames()
        {
            if (!string.IsNullOrEmpty(GanttListViewInfo?.ListViewName))
            {
                yield return GanttListViewInfo.ListViewName;
            }
        }

        public void RenameListviewName(string oldName, string newName)
        {
            GanttListViewInfo?.RenameListviewName(oldName, newName);
        }

        public void RenameListviewColumnName(string listviewName, string oldName, string newName)
        {
            GanttListViewInfo?.RenameListviewColumnName(listviewName, oldName, newName);
        }

        /// <summary>
        /// A null list yields nothing, while an empty list is still yielded once, labelled with the
        /// task command configuration location.
        /// </summary>
        public IEnumerable<LocatedObject<List<Command>>> GetCommandList(LocationIndicator location)
        {
            if (TaskCommandList is null)
            {
                yield break;
            }
            yield return new LocatedObject<List<Command>>(TaskCommandList, location.AppendProperty(Resource.TaskCommandConfiguration));
        }

        /// <summary>
        /// Maps the old DateCol and IsHolidayCol onto binding columns named "date" and "isHoliday",
        /// keeping the table name and query condition. Missing column settings become null binding
        /// names.
        /// </summary>
        public void Upgrade(ISupportUpgradeContext context)
        {
            if (GanttCalendarInfo != null)
            {
                HolidayInfo = context.CreateBindingSource(
                    GanttCalendarInfo.TableName,
                    new List<BindingColumnForCreateBindingSource>()
                    {
                        new BindingColumnForCreateBindingSource()
                        {
                            ColumnName = "date",
                            BindingColumnName = GanttCalendarInfo.GanttCalendarSetColInfo?.DateCol
                        },
                        new BindingColumnForCreateBindingSource()
                        {
                            ColumnName = "isHoliday",
                            BindingColumnName = GanttCalendarInfo.GanttCalendarSetColInfo?.IsHolidayCol
                        }
                    },
                    GanttCalendarInfo.QueryCondition
                    );
                CustomHoliday = true;
                // Clearing the old settings means a second Upgrade call finds null and changes
                // nothing.
                GanttCalendarInfo = null;
            }

        }

        /// <summary>
        /// HolidayInfo is visible only while CustomHoliday is true; all other properties follow the
        /// base rule.
        /// </summary>
        public override bool GetDesignerPropertyVisible(string propertyName)
        {
            if (propertyName == nameof(HolidayInfo))
            {
                return CustomHoliday;
            }
            return base.GetDesignerPropertyVisible(propertyName);
        }
    }
}
