/*
 * Hosts a JSON code editor in a modal dialog and, on OK, parses the edited text into property
 * paths. The editor control comes from the builder context. The view model's JsonString is pushed
 * into the editor whenever it changes, so callers fill the dialog by setting ViewModel.JsonString
 * after construction. OK_Click reads the text back, stores it with the parsed PropertyNames, and
 * sets DialogResult only when parsing succeeds.
 */
using GrapeCity.Forguncy.Commands;
using JsonDataSource.Properties;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JsonDataSource.Control
{
    /// <summary>
    /// ParseJsonDataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParseJsonDataWindow : Window
    {
        private readonly ICodeEditorControl _codeEditorControl;

        public ParseJsonDataWindow(IBuilderCommandContext context)
        {
            InitializeComponent();

            ViewModel = new ParseJsonDataWindowViewModel();

            // The owner is the currently active window, if any, so the dialog centres on it.
            this.Owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ShowInTaskbar = false;

            var control = context.GetCodeEditorControl(CodeEditorLanguage.Json);
            _codeEditorControl = control as ICodeEditorControl;
            codeEditorGridContainer.Children.Add(control);

            ViewModel.PropertyChanged += (o, args) =>
            {
                if (args.PropertyName == nameof(ParseJsonDataWindowViewModel.JsonString))
                {
                    // The returned task is discarded, so the editor update runs without being
                    // awaited.
                    _ = _codeEditorControl.SetValueAsync(ViewModel.JsonString);
                }
            };
        }

        public ParseJsonDataWindowViewModel ViewModel
        {
            get => this.DataContext as ParseJsonDataWindowViewModel;
            set => this.DataContext = value;
        }

        private async void OK_Click(object sender, RoutedEventArgs e)
        {
            // Writing the text back into JsonString raises the handler above, which sends the same
            // text to the editor when it has changed.
            ViewModel.JsonString = await _codeEditorControl.GetValueAsync();

            (sender as Button)?.Focus();
            try
            {
                // Empty text leaves PropertyNames null. Invalid JSON throws and is reported below,
                // keeping the dialog open with the user's text.
                ViewModel.PropertyNames = JsonParseHelper.GetPropertyNames(ViewModel.JsonString);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Properties.Resources.SetSampleJson_Error + Environment.NewLine + ex.Message, ViewModel.MessageBoxTitle,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Setting DialogResult closes the dialog and makes ShowDialog return true.
            this.DialogResult = true;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // These calls run here because the window handle they need exists only once the source
            // is initialized. Removing both boxes and then adding maximize back leaves the title
            // bar with maximize but no minimize.
            this.RemoveMaximizeAndMinimizeButtons();
            this.AddMaximizeButton();
        }
    }
}
