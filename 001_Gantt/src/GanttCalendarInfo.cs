/*
 * Holds designer-side settings for a Gantt cell: the holiday calendar table with its date and
 * holiday column names, the labels for task states, and which list view and columns feed the
 * chart. The calendar and list view types implement the plugin's reference interfaces. The
 * designer can therefore ask which tables, columns and list views they depend on, and push renames
 * into them. Each rename changes a stored name only when it equals the old one exactly. The
 * calendar settings also pass every table query and rename on to their query condition when that
 * object references tables itself.
 */
using Gantt.Model;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;

namespace Gantt
{
    public class GanttCalendarInfo : ICloneable, IReferenceTable
    {
        /// <summary>
        /// Compared with string.Equals during renames, which is ordinal and case-sensitive, so
        /// "Holidays" and "holidays" count as different tables.
        /// </summary>
        public string TableName { get; set; }
        public GanttCalendarSetColInfo GanttCalendarSetColInfo { get; set; }
        /// <summary>
        /// Typed as object; it takes part in table reporting and renames only when it also
        /// implements IReferenceTable.
        /// </summary>
        public object QueryCondition { get; set; }

        public object Clone()
        {
            return PluginUtilities.CommonClone(this);
        }

        /// <summary>
        /// Reports the calendar table with its two configured columns under the calendar
        /// configuration location, then appends whatever the query condition reports under the
        /// unchanged location.
        /// </summary>
        public IEnumerable<LocatedObject<TableCheckInfo>> GetTableInfo(LocationIndicator location)
        {
            List<LocatedObject<TableCheckInfo>> res = new List<LocatedObject<TableCheckInfo>>();
            TableCheckInfo tableCheckInfo = new TableCheckInfo(TableName);
            // Both column names are read from GanttCalendarSetColInfo, so that object must be set
            // before tables are reported.
            tableCheckInfo.AddColumns(new string[]
            {
                GanttCalendarSetColInfo.DateCol,
                GanttCalendarSetColInfo.IsHolidayCol
            });
            res.Add(new LocatedObject<TableCheckInfo>(tableCheckInfo, location.AppendProperty(Resource.CalendarConfiguration)));
            if (QueryCondition is IReferenceTable)
            {
                res.AddRange((QueryCondition as IReferenceTable).GetTableInfo(location));
            }
            return res;
        }

        public void RenameTableName(string oldName, string newName)
        {
            if (string.Equals(TableName, oldName))
            {
                TableName = newName;
            } 
            if (QueryCondition is IReferenceTable)
            {
                (QueryCondition as IReferenceTable).RenameTableName(oldName, newName);
            }
        }

        /// <summary>
        /// Columns are renamed only when the table matches the calendar table, but the query
        /// condition is always offered the rename, because it may reference other tables.
        /// </summary>
        public void RenameTableColumnName(string tableName, string oldName, string newName)
        {
            if (string.Equals(TableName, tableName))
            {
                // The two checks are independent: if the date and holiday settings hold the same
                // old name, both are updated.
                if (oldName == GanttCalendarSetColInfo.DateCol)
                {
                    GanttCalendarSetColInfo.DateCol = newName;
                }
                if (oldName == GanttCalendarSetColInfo.IsHolidayCol)
                {
                    GanttCalendarSetColInfo.IsHolidayCol = newName;
                }
            }
            if (QueryCondition is IReferenceTable)
            {
                (QueryCondition as IReferenceTable).RenameTableColumnName(tableName, oldName, newName);
            }
        }
    }

    public class GanttCalendarSetColInfo : ICloneable
    {
        public string DateCol { get; set; }
        public string IsHolidayCol { get; set; }
        public object Clone()
        {
            return PluginUtilities.CommonClone(this);
        }
    }

    /// <summary>
    /// One label string per task state, each shown in the designer under a localized resource key.
    /// </summary>
    public class GanttStatusInfo : ICloneable
    {
        public GanttStatusInfo()
        {
        }
        [ResourcesDisplayName("TaskStatusConfigurationStatusWaiting")]
        public string WaitingCol { get; set; }
        [ResourcesDisplayName("TaskStatusConfigurationStatusActive")]
        public string ActiveCol { get; set; }
        [ResourcesDisplayName("TaskStatusConfigurationStatusCompleted")]
        public string CompletedCol { get; set; }
        [ResourcesDisplayName("TaskStatusConfigurationStatusSuspended")]
        public string SuspendedCol { get; set; }
        [ResourcesDisplayName("TaskStatusConfigurationStatusFailed")]
        public string FailedCol { get; set; }
        public object Clone()
        {
            return PluginUtilities.CommonClone(this);
        }
    }

    public class GanttListViewInfo : ICloneable, IReferenceListView, IReferenceListViewColumn, ISupportDeclareObjectEmpty
    {
        [ResourcesDisplayName("GanttChartConfigurationSelectListview")]
        public string ListViewName { get; set; }
        [ResourcesDisplayName("DesignGanttChartConfigurationDisplayName")]
        public GanttTaskSetColInfo GanttTaskSetColInfo { get; set; }
        [ResourcesDisplayName("GanttChartConfigurationSetTaskStatus")]
        public GanttStatusInfo GanttStatusSetInfo { get; set; } 
        [ResourcesDisplayName("GanttChartConfigurationSelectCollapsedOrFixedExpandTheFirst_Diff")]
        public int GanttCollapsedSetLevel { get; set; } = 0;

        public object Clone()
        {
            return PluginUtilities.CommonClone(this);
        }

        /// <summary>
        /// Yields nothing for a null or empty name, so a blank list view is never reported as a
        /// reference.
        /// </summary>
        public IEnumerable<string> GetListViewNames()
        {
            if (!string.IsNullOrEmpty(ListViewName))
            { 
                yield return ListViewName; 
            }
        }

        public void RenameListviewName(string oldName, string newName)
        {
            if (string.Equals(ListViewName,oldName))
            {
                ListViewName = newName;
            }
        }

        /// <summary>
        /// Uses reflection to walk every public property of the task column settings and replaces
        /// any whose text equals the old name. For example, if IdCol and CodeCol both hold "Id" and
        /// "Id" becomes "TaskId", both are rewritten.
        /// </summary>
        public void RenameListviewColumnName(string listviewName, string oldName, string newName)
        {
            if (string.Equals(ListViewName, listviewName))
            {
                var temp = this.GanttTaskSetColInfo;
                if (temp == null)
                {
                    return;
                }
                foreach (var item in temp.GetType().GetProperties())
                {
                    if (item.GetValue(temp)?.ToString() == oldName)
                    {
                        item.SetValue(temp, newName);
                    }
                }
            }
        }


        /// <summary>
        /// The settings count as empty whenever no list view is chosen, even if column settings
        /// remain.
        /// </summary>
        public bool IsObjectEmpty()
        {
            return string.IsNullOrEmpty(ListViewName);
        }
    }


}
