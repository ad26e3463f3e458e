using System.ComponentModel;
using PostDataToWebApi.Properties;

namespace PostDataToWebApi
{
    public class ResourcesDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override string DisplayName => Resources.ResourceManager.GetString(base.DisplayName);
    }

    public class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description) : base(description)
        {
        }

        public override string Description => Resources.ResourceManager.GetString(base.Description);
    }
}
