/*
 * Combo property whose display and value lists are stored as resource keys. The setters keep the
 * keys, and the getters translate them through ResourceHelper on each read, returning the key when
 * missing.
 */
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class SRComboPropertyAttribute : ComboPropertyAttribute
    {
        public override string DisplayList
        {
            get => ResourceHelper.GetString(base.DisplayList);
            set => base.DisplayList = value;
        }

        public override string ValueList
        {
            get => ResourceHelper.GetString(base.ValueList);
            set => base.ValueList = value;
        }
    }
}
