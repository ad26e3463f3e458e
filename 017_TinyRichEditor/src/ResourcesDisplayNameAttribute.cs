/*
 * Localizes display names: the constructor stores a resource key, and each DisplayName read looks
 * it up.
 */
using System.ComponentModel;

namespace TinyRichEditor
{
    public class ResourcesDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override string DisplayName
        {
            get
            {
                return Resource.ResourceManager.GetString(base.DisplayName);
            }
        }
    }
}
