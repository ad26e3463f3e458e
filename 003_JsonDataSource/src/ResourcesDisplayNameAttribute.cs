/*
 * Display name and description attributes that store a resource key and look up its localized text
 * on every read; a key missing from the resources gives null.
 */
using System.ComponentModel;

namespace JsonDataSource
{
    public class ResourcesDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName) { }

        public override string DisplayName => Properties.Resources.ResourceManager.GetString(base.DisplayName);
    }

    public class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description) : base(description) { }

        public override string Description => Properties.Resources.ResourceManager.GetString(base.Description);
    }
}
