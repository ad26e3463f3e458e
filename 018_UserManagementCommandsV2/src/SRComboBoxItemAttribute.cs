/*
 * Combo-box item whose text is a resource key. The key is translated through ResourceHelper on
 * each read and shown as the key itself when missing.
 */
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
   public  class SRComboBoxItemAttribute : ComboBoxItemAttribute
    {
        private readonly string _text;

        public SRComboBoxItemAttribute(string text) : base(text)
        {
            _text = text;
        }

        public override string Text => ResourceHelper.GetString(_text);
    }
}
