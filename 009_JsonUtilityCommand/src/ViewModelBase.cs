/*
 * Minimal INotifyPropertyChanged base: derived setters call OnPropertyChanged, which raises the
 * event only when there is a subscriber.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JsonUtilityCommand
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region 实现 INotifyPropertyChanged 接口
        /// <summary>
        /// When called without an argument, CallerMemberName fills in the name of the calling
        /// property.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
