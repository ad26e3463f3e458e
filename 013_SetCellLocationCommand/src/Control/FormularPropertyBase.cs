/*
 * Wraps one named command property as a bindable value plus an optional list of suggested strings.
 * Each setter raises a change notification through ViewModelBase only when it receives a different
 * reference.
 */
using System.Collections.Generic;

namespace SetCellLocationCommand.Control
{
    public class FormularPropertyBase : ViewModelBase
    {
        public FormularPropertyBase(string propName)
        {
            PropertyName = propName;
        }
        public string PropertyName { get; }

        private object _value;
        public object Value
        {
            get => _value;
            set
            {
                // On object this is reference inequality, so two separately boxed but equal values
                // still count as a change and notify.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged();
                }
            }
        }

        private IEnumerable<string> _recommendedValues;

        public IEnumerable<string> RecommendedValues
        {
            get => _recommendedValues;
            set
            {
                if (_recommendedValues != value)
                {
                    _recommendedValues = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
