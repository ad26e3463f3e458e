/*
 * Wraps one editable value and raises a change notification when it is replaced.
 */
using CommonUtilities;

namespace TabManager.ViewModel
{
    public class FormularPropertyBase : PropertyChangedObjectBase
    {
        private object _value;
        public object Value
        {
            get { return _value; }
            set
            {
                // Both sides are object, so != compares references.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }
    }
}
