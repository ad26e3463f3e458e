/*
 * Base class for view models that raises PropertyChanged and fills in the calling member's name
 * when no property name is passed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JsonDataSource.Control
{
  public class ViewModelBase:INotifyPropertyChanged
  {
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      this.PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
