/*
 * Holds one editable cell reference for the editor. Value carries the chosen cell or column, and
 * EditorSetting bundles the options handed to its editor control. Assigning RecommendedValues also
 * copies the list into EditorSetting.Source and raises change notifications for both properties,
 * so bindings on either side refresh together.
 */
using System.Collections.Generic;

namespace PassListviewDataCommand
{
    public class CellViewModel : ViewModelBase
    {
        private object _value;
        public object Value
        {
            get => _value;
            set
            {
                // Compares object references, so assigning a different instance with equal content
                // still raises the notification.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public EditorSettingMock EditorSetting { get; private set; }

        private List<string> _recommendedValues = new List<string>();
        public List<string> RecommendedValues
        {
            get => _recommendedValues;
            set
            {
                if (_recommendedValues != value)
                {
                    _recommendedValues = value;
                    EditorSetting.Source = value;

                    OnPropertyChanged(nameof(RecommendedValues));
                    OnPropertyChanged(nameof(EditorSetting));
                }
            }
        }

        public CellViewModel(object value, bool showSheetName)
        {
            Value = value;
            EditorSetting = new EditorSettingMock { ShowSheetName = showSheetName };
        }
    }

    public class EditorSettingMock
    {
        public bool ShowSheetName { get; set; }
        public List<string> Source { get; set; }
    }
}
