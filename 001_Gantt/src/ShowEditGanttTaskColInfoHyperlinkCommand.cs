/*
 * Runs behind the GanttListViewInfo hyperlink: it shows a modal window hosting
 * BindingGanttTaskColEditor, loaded with the property's current value. The view model's
 * GanttListViewInfo is written back to the property only when the dialog closes with a true
 * result. CanExecute always returns true, so the link is never disabled.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gantt
{
    public class ShowEditGanttTaskColInfoHyperlinkCommand : ICommand
    {
        IBuilderContext _builderContext;

        public ShowEditGanttTaskColInfoHyperlinkCommand(IBuilderContext builderContext)
        {
            _builderContext = builderContext;
        }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            IEditorSettingsDataContext dataContext = parameter as IEditorSettingsDataContext;

            MyWindow myWindow = new MyWindow();
            myWindow.Title = Resource.GanttChartConfiguration;
            var control = new BindingGanttTaskColEditor(_builderContext);
            control.ViewModel.GanttListViewInfo = dataContext?.Value as GanttListViewInfo;
            myWindow.DialogControl = control;
            myWindow.SizeToContent = SizeToContent.WidthAndHeight;
            // The write-back happens in Closed, after DialogResult is final, so a cancelled dialog
            // never assigns a new value.
            myWindow.Closed += (sender, e) =>
            {
                if (myWindow.DialogResult == true)
                {
                    dataContext.Value = control.ViewModel.GanttListViewInfo;
                }
            };
            myWindow.ShowDialog();
        }

    }
}
