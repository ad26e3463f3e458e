/*
 * Attributes that take resource keys and return localized text. DisplayName and Description look
 * the key up on every read, in the current UI culture and with no fallback, so a missing key
 * yields null. The category is looked up once, in the constructor. CommandBase.ResolveDisplayName
 * reads DisplayName for its error messages.
 */
using System.ComponentModel;

namespace UserManagementCommandsV2
{
    public class ResourcesDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override string DisplayName => Resource.ResourceManager.GetString(base.DisplayName);
    }

    public class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description) : base(description)
        {
        }

        public override string Description => Resource.ResourceManager.GetString(base.Description);
    }

    public class ResourcesCategoryAttribute : CategoryAttribute
    {
        public ResourcesCategoryAttribute(string category) : base(Resource.ResourceManager.GetString(category))
        {
        }
    }
}
