/*
 * Hosts a JSON code editor in a modal dialog and keeps it in step with ViewModel.JsonString.
 * Setting that property pushes the text into the editor. OK reads the editor back into the
 * property and closes the dialog with a true result.
 */
using System.Linq;
using System.Windows;
using GrapeCity.Forguncy.Commands;
using JsonUtilityCommand.Properties;
using Microsoft.Win32;


namespace JsonUtilityCommand
{
    /// <summary>
    /// ParseJsonDataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParseJsonDataWindow : Window
    {
        readonly ICodeEditorControl _codeEditorControl;

        public ParseJsonDataWindowViewModel ViewModel
        {
            get => this.DataContext as ParseJsonDataWindowViewModel;
            set => this.DataContext = value;
        }

        public ParseJsonDataWindow(IBuilderCommandContext context)
        {
            InitializeComponent();
            this.ViewModel = new ParseJsonDataWindowViewModel();
            // The owner is the window that is currently active, or none if no window is active.
            this.Owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ShowInTaskbar = false;

            var control = context.GetCodeEditorControl(CodeEditorLanguage.Json);
            _codeEditorControl = control as ICodeEditorControl;
            this.codeEditorGridContainer.Children.Add(control);

            // Subscribed here, before callers assign JsonString, so even the first assignment
            // reaches the editor; the write is started but not awaited.
            this.ViewModel.PropertyChanged += (o, args) =>
            {
                if (args.PropertyName == nameof(ViewModel.JsonString))
                {
                    _codeEditorControl.SetValueAsync(ViewModel.JsonString);
                }
            };
        }

        private async void OK_Click(object sender, RoutedEventArgs e)
        {
            // The editor text is read only on OK, so edits are dropped on cancel.
            this.ViewModel.JsonString = await this._codeEditorControl.ToSourceValueAsync();

            this.DialogResult = true;
        }

        /// <summary>
        /// The window handle exists by this point, and the native style calls in WindowExtensions
        /// need it; clearing both bits and then setting one back leaves only that bit on.
        /// </summary>
        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);

            this.RemoveMaximizeAndMinimizeButtons();
            this.AddMaximizeButton();
        }
    }
}
