/*
 * Minimal INotifyPropertyChanged base. CallerMemberName fills in the calling property's name, and
 * nothing happens when no handler is subscribed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SetCellLocationCommand.Control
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
