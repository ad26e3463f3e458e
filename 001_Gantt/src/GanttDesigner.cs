/*
 * Supplies the designer behaviour of the Gantt cell: a fixed preview image, a hyperlink editor
 * that opens a dialog for the list view settings, and a double-click action that opens the same
 * editor. It also validates the settings. CheckCellTypeErrors gathers one grammar error for each
 * missing required setting instead of stopping at the first. Which date columns are required
 * depends on InitialCalculationMode.
 */
using Gantt.Model;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Gantt
{
    public class GanttDesigner : CellTypeDesigner<GanttCellType>, ICellTypeChecker, IDefaultEditAction
    {
        /// <summary>
        /// Cell info is ignored, so every Gantt cell shows the same preview image.
        /// </summary>
        public override Uri GetDrawingControlImageUri(ICellInfo cellInfo, IDrawingHelper drawingHelper)
        {
            return new Uri("pack://application:,,,/Gantt;component/Resources/Preview.png", UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Only GanttListViewInfo gets the custom dialog; every other property keeps the platform
        /// editor.
        /// </summary>
        public override EditorSetting GetEditorSetting(PropertyDescriptor property, IBuilderContext builderContext)
        {
            if (property.Name == "GanttListViewInfo")
            {
                return new HyperlinkEditorSetting(new ShowEditGanttTaskColInfoHyperlinkCommand(builderContext));
            }
            else
            {
                return base.GetEditorSetting(property, builderContext);
            }
        }

        /// <summary>
        /// Each check uses null-conditional access, so a missing GanttListViewInfo or
        /// GanttTaskSetColInfo counts as an empty column. A cell with no settings at all gets six
        /// errors for list view, ID, level, order, name and depends, plus errors for the date
        /// columns its mode requires.
        /// </summary>
        public IEnumerable<ForguncyErrorInfo> CheckCellTypeErrors(IBuilderContext context)
        {
            List<ForguncyErrorInfo> list = new List<ForguncyErrorInfo>();
            if (string.IsNullOrEmpty(CellType.GanttListViewInfo?.ListViewName))
            {
                list.Add(new ForguncyErrorInfo
                {
                    ErrorType = ForguncyErrorType.Grammar,
                    Message = Resource.GanttChartConfigurationListviewCanNotBeEmpty ?? ""
                });
            }
            if (string.IsNullOrEmpty(CellType.GanttListViewInfo?.GanttTaskSetColInfo?.IdCol))
            {
                list.Add(new ForguncyErrorInfo
                {
                    ErrorType = ForguncyErrorType.Grammar,
                    Message = Resource.GanttChartConfigurationIDCanNotBeEmpty ?? ""
                });
            }
            if (string.IsNullOrEmpty(CellType.GanttListViewInfo?.GanttTaskSetColInfo?.LevelCol))
            {
                list.Add(new ForguncyErrorInfo
                {
                    ErrorType = ForguncyErrorType.Grammar,
                    Message = Resource.GanttChartConfigurationLevelCanNotBeEmpty ?? ""
                });
            }
            if (string.IsNullOrEmpty(CellType.GanttListViewInfo?.GanttTaskSetColInfo?.OrderCol))
            {
                list.Add(new ForguncyErrorInfo
                {
                    ErrorType = ForguncyErrorType.Grammar,
                    Message = Resource.GanttChartConfigurationOrderCanNotBeEmpty ?? ""
                });
            }
            if (string.IsNullOrEmpty(CellType.GanttListViewInfo?.GanttTaskSetColInfo?.NameCol))
            {
                list.Add(new ForguncyErrorInfo
                {
                    ErrorType = ForguncyErrorType.Grammar,
                    Message = Resource.GanttChartConfigurationNameCanNotBeEmpty ?? ""
                });
            }
            if (string.IsNullOrEmpty(CellType.GanttListViewInfo?.GanttTaskSetColInfo?.DependsCol))
            {
                list.Add(new ForguncyErrorInfo
                {
                    ErrorType = ForguncyErrorType.Grammar,
                    Message = Resource.GanttChartConfigurationDependsCanNotBeEmpty ?? ""
                });
            }
            // Each of the three switches exempts one column: start only under UseEndAndDuration,
            // end only under UseStartAndDuration, duration only under UseStartAndEnd. Under
            // UseStartAndDuration, for example, start and duration are required and end is not.
            switch (CellType.InitialCalculationMode)
            {
                case InitialCalculationMode.UseEndAndDuration:
                    break;
                default:
                    if (string.IsNullOrEmpty(CellType.GanttListViewInfo?.GanttTaskSetColInfo?.StartCol))
                    {
                        list.Add(new ForguncyErrorInfo
                        {
                            ErrorType = ForguncyErrorType.Grammar,
                            Message = string.Format(Resource.InSomeInitialCalculationModeError, Resource.GanttChartConfigurationStartCanNotBeEmpty) ?? ""
                        });
                    }
                    break;
            }
            switch (CellType.InitialCalculationMode)
            {
                case InitialCalculationMode.UseStartAndDuration:
                    break;
                default:
                    if (string.IsNullOrEmpty(CellType.GanttListViewInfo?.GanttTaskSetColInfo?.EndCol))
                    {
                        list.Add(new ForguncyErrorInfo
                        {
                            ErrorType = ForguncyErrorType.Grammar,
                            Message = string.Format(Resource.InSomeInitialCalculationModeError, Resource.GanttChartConfigurationEndCanNotBeEmpty) ?? ""
                        });
                    }
                    break;
            }
            switch (CellType.InitialCalculationMode)
            {
                case InitialCalculationMode.UseStartAndEnd:
                    break;
                default:
                    if (string.IsNullOrEmpty(CellType.GanttListViewInfo?.GanttTaskSetColInfo?.DurationCol))
                    {
                        list.Add(new ForguncyErrorInfo
                        {
                            ErrorType = ForguncyErrorType.Grammar,
                            Message = string.Format(Resource.InSomeInitialCalculationModeError, Resource.GanttChartConfigurationDurationCanNotBeEmpty) ?? ""
                        });
                    }
                    break;
            }
            return list;
        }

        /// <summary>
        /// Cancels in-cell editing, so double-clicking the cell opens the GanttListViewInfo editor
        /// instead.
        /// </summary>
        public void OnStartEditStarting(IBuilderContext builderContext, StartEditingEventArgs args)
        {
            args.CancelEdit = true;
            args.DefaultActionPropertyName = nameof(GanttCellType.GanttListViewInfo);
        }

    }
}
