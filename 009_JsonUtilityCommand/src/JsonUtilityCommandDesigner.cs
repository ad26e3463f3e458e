/*
 * Supplies the designer-side editor for a deserialize command's SampleJson property. A hyperlink
 * opens ParseJsonDataWindow, where the user edits the sample in a JSON code editor. The text is
 * written back only when the dialog is confirmed.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using JsonUtilityCommand.Properties;

namespace JsonUtilityCommand
{
    public class JsonUtilityCommandDesigner : CommandDesigner<JsonDeserializeCommand>
    {
        public override EditorSetting GetEditorSetting(PropertyDescriptor property, IBuilderCommandContext builderContext)
        {
            // Every other property keeps the editor that the base designer chooses.
            if (property.Name == nameof(JsonDeserializeCommand.SampleJson))
            {
                return new HyperlinkEditorSetting(new JsonDataCommand(builderContext)) { FontSize = 12 };
            }

            return base.GetEditorSetting(property, builderContext);
        }
    }

    public class JsonDataCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public IBuilderCommandContext Context { get; set; }

        public JsonDataCommand(IBuilderCommandContext context)
        {
            this.Context = context;
        }

        public void Execute(object parameter)
        {
            // Any other parameter type makes the click do nothing.
            if (parameter is IEditorSettingsDataContext editorContext)
            {
                var jsonDataWindow = new ParseJsonDataWindow(this.Context)
                {
                    Title = Resources.SetSampleJson_Title,
                    ShowInTaskbar = false,
                };

                jsonDataWindow.ViewModel.MessageBoxTitle = Resources.JsonUtilityCommand_Deserialize_CommandName;
                // The current property text reaches the code editor through the view model's
                // change notification.
                jsonDataWindow.ViewModel.JsonString = editorContext.Value as string;

                // Cancelling or closing the dialog leaves the stored sample unchanged.
                if (jsonDataWindow.ShowDialog() == true)
                {
                    editorContext.Value = jsonDataWindow.ViewModel.JsonString;
                }
            }
        }

        public bool CanExecute(object parameter)
        {
            // The link is always enabled.
            return true;
        }

        protected void OnCanExecuteChanged(EventArgs e)
        {
            this.CanExecuteChanged?.Invoke(this, e);
        }
    }
}
