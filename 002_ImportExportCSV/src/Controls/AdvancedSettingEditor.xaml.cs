/*
 * A dialog body that builds its view model from the given column editor view model and binds it to
 * the grid. OK closes the host window with a true result only when validation passes, and Cancel
 * returns false.
 */
using System.Windows;
using System.Windows.Controls;

namespace ImportExportCSV.Controls
{
    /// <summary>
    /// AdvancedSettingEditor.xaml 的交互逻辑
    /// </summary>
    public partial class AdvancedSettingEditor : UserControl
    {
        private AdvancedSettingEditorViewModel _viewModel;

        public AdvancedSettingEditorViewModel ViewModel
        {
            get { return _viewModel; }
        }

        public AdvancedSettingEditor(ListViewColumnsEditorViewModel listViewColumnsEditorViewModel)
        {
            this.InitializeComponent();
            _viewModel = new AdvancedSettingEditorViewModel(listViewColumnsEditorViewModel);
            grid.DataContext = _viewModel;
        }

        private void OkBtn_click(object sender, RoutedEventArgs e)
        {
            var element = sender as UIElement;
            if (element != null)
            {
                // The focus move lets an edited field give up focus and push its value into the
                // view model before Validate reads it.
                element.Focus();
            }   //失去焦点

            if (ViewModel.Validate())
            {
                // Setting DialogResult closes a window opened with ShowDialog; when validation
                // fails, the dialog stays open.
                Window.GetWindow(this).DialogResult = true;
            }
            else
            {
                return;
            }
        }

        private void CancleBtn_click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).DialogResult = false;
            Window.GetWindow(this).Close();
        }
    }
}
