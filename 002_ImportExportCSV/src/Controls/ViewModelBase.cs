/*
 * Base for view models that raise PropertyChanged. CallerMemberName lets a setter call
 * OnPropertyChanged() and report its own property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ImportExportCSV.Controls
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
