/*
 * Command editor the designer uses for PostDataCommand. Its Command, CommandScope and Validate
 * members pass straight through to the PostDataEditorViewModel held as the Root element's
 * DataContext. FlushAsync awaits the JSON data view's own flush.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using PostDataToWebApi.Properties;

namespace PostDataToWebApi.Controls
{
    /// <summary>
    /// PostDataEditor.xaml 的交互逻辑
    /// </summary>
    public partial class PostDataEditor : UserControl, ICommandEditorAsync
    {
        public override void OnApplyTemplate()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            Width = double.NaN;
            // Unloading the editor destroys the JSON data view that the view model created.
            this.Unloaded += (sender, args) =>ViewModel.JsonDataView.Destroy();
            base.OnApplyTemplate();
        }
        public PostDataEditorViewModel ViewModel
        {
            get
            {
                return this.Root.DataContext as PostDataEditorViewModel;
            }
            set
            {
                this.Root.DataContext = value;
            }
        }

        public Command Command
        {
            get
            {
                // Each read returns a newly built command rather than the one passed in.
                return ViewModel.Model;
            }
            set
            {
                // A command of another type becomes null, which the view model's Model setter
                // ignores.
                ViewModel.Model = value as PostDataCommand;
            }
        }

        public CommandScope CommandScope
        {
            get
            {
                return ViewModel.Scope;
            }
            set
            {
                ViewModel.Scope = value;
            }
        }

        public PostDataEditor(IBuilderCommandContext context, PostDataCommand command)
        {
            InitializeComponent();
            // The view model loads the command at once, creating the JSON and header views.
            ViewModel = new PostDataEditorViewModel(context, command);
        }

        public bool Validate()
        {
            return ViewModel.Validate();
        }

        public async Task FlushAsync()
        {
            await ViewModel.JsonDataView.FlushAsync();
        }
        private void Advance_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ShowAdvance = !ViewModel.ShowAdvance;
        }
    }
}
