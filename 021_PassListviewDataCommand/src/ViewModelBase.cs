/*
 * Shared change-notification base. OnPropertyChanged defaults to the calling member's name, and
 * subclasses call it whenever a bound property changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PassListviewDataCommand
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
