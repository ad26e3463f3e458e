/*
 * Holds the dialog's message box title, its JSON text and the property paths parsed from it. Each
 * setter raises a change notification only when the new value differs, and ParseJsonDataWindow
 * listens for JsonString changes to update its editor.
 */
using System.Collections.Generic;

namespace JsonDataSource.Control
{
    public class ParseJsonDataWindowViewModel : ViewModelBase
    {
        private string _messageBoxTitle;
        public string MessageBoxTitle
        {
            get => _messageBoxTitle;
            set
            {
                if (value != _messageBoxTitle)
                {
                    _messageBoxTitle = value;
                    OnPropertyChanged(nameof(MessageBoxTitle));
                }
            }
        }
        private string _jsonString;

        public string JsonString
        {
            get => _jsonString;
            set
            {
                if (value != _jsonString)
                {
                    _jsonString = value;
                    OnPropertyChanged(nameof(JsonString));
                }
            }
        }

        private List<string> _propertyNames;

        public List<string> PropertyNames
        {
            get => _propertyNames;
            set
            {
                // The list is compared by reference, so assigning a new list with the same
                // contents still raises the notification.
                if (value != _propertyNames)
                {
                    _propertyNames = value;
                    OnPropertyChanged(nameof(PropertyNames));
                }
            }
        }
    }
}
