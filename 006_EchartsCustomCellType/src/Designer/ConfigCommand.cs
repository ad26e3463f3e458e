using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Forguncy.Plugin;

namespace EchartsCustomCellType.Designer
{
    /// <summary>
    /// Opens the chart's configuration, a JSON text, in a dialog; OK writes the edited text back to
    /// the Config property.
    /// </summary>
    public class ConfigCommand : ICommand
    {
        private readonly IBuilderContext _builderContext;
        private readonly EchartsCustomCellTypeCellType _cellType;

        public ConfigCommand(IBuilderContext builderContext, EchartsCustomCellTypeCellType cellType)
        {
            _builderContext = builderContext;
            _cellType = cellType;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            var editorContext = parameter as IEditorSettingsDataContext;
            var text = new TextBox { AcceptsReturn = true, AcceptsTab = true, Text = editorContext?.Value as string ?? _cellType.Config, MinHeight = 300, MinWidth = 500 };
            var ok = new Button { Content = Properties.Resources.Confirm, IsDefault = true, MinWidth = 80 };
            var window = new Window { Title = Properties.Resources.EchartsConfig, SizeToContent = SizeToContent.WidthAndHeight, ShowInTaskbar = false };
            ok.Click += (sender, e) => window.DialogResult = true;
            var panel = new StackPanel();
            panel.Children.Add(text);
            panel.Children.Add(ok);
            window.Content = panel;
            if (window.ShowDialog() == true)
            {
                if (editorContext != null)
                {
                    editorContext.Value = text.Text;
                }
                else
                {
                    _cellType.Config = text.Text;
                }
            }
        }
    }
}
