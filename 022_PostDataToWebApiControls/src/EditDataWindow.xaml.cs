/*
 * Modal dialog that shows an editing view through its view model, centres on the active window and
 * reports the user's choice through DialogResult. Escape and Cancel give false, and OK gives true.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PostDataToWebApi.Controls
{
    /// <summary>
    /// Interaction logic for EditDataWindow.xaml
    /// </summary>
    public partial class EditDataWindow : Window
    {
        #region 构造函数

        public EditDataWindow()
        {
            InitializeComponent();

            ViewModel = new EditDataWindowViewModel();
            // With no active window, the owner stays null.
            this.Owner = Application.Current.Windows.OfType<Window>().SingleOrDefault( 
                w => {
                    return w.IsActive;
                });
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            this.KeyDown += EditDataWindow_KeyDown;
        }

        #endregion


        #region 方法、属性、事件

        public EditDataWindowViewModel ViewModel
        {
            get
            {
                // Null when DataContext holds anything else.
                return DataContext as EditDataWindowViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        private void EditDataWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
                // Setting DialogResult already closes a dialog opened with ShowDialog, so Close
                // runs only if the window is still visible.
                if (this.IsVisible)
                {
                    this.Close();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focuses the button before setting DialogResult, so a text box binding that updates on
        /// lost focus commits its value before the dialog ends.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.Button).Focus();
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            if (this.IsVisible)
            {
                this.Close();
            }
        }

        #endregion

    }
}
