/*
 * Raises PropertyChanged for derived classes; CallerMemberName lets a setter leave out its own
 * name, and nothing is raised when no handler is attached.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Gantt
{
    public class PropertyChangedObjectBase : INotifyPropertyChanged
    {
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new(propertyName));
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
