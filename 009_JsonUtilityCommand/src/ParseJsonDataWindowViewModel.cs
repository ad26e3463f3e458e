/*
 * Holds the JSON sample text and the message box title for ParseJsonDataWindow, and raises
 * PropertyChanged through ViewModelBase.
 */
namespace JsonUtilityCommand
{
    public class ParseJsonDataWindowViewModel:ViewModelBase
    {
        private string _jsonString;
        /// <summary>
        /// json字符串
        /// </summary>
        public string JsonString
        {
            get => this._jsonString;
            set
            {
                // Raises the event only on a real change, so assigning the same text does not send
                // it to the editor again.
                if (value != this._jsonString)
                {
                    this._jsonString = value;
                    this.OnPropertyChanged(nameof(this.JsonString));
                }
            }
        }

        private string _messageBoxTitle;
        public string MessageBoxTitle
        {
            get => this._messageBoxTitle;
            set
            {
                // Uses the same change check as JsonString.
                if (this._messageBoxTitle != value)
                {
                    this._messageBoxTitle = value;
                    this.OnPropertyChanged(nameof(this.MessageBoxTitle));
                }
            }
        }

    }
}
