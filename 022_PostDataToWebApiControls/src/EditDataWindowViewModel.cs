/*
 * View model for EditDataWindow, holding the control it displays for editing.
 */
using System.Windows.Controls;

namespace PostDataToWebApi.Controls
{
    public class EditDataWindowViewModel : ViewModelBase
    {
        public Control EditDataView { get; set; }
    }
}
