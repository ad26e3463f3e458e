/*
 * A display name attribute that stores a resource key. Each read of DisplayName turns that key
 * into text through the project resources, using the current UI culture.
 */
using System;
using System.ComponentModel;
using TabManager.Properties;

namespace TabManager.Attribute
{
    class ResourcesDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

        public override string DisplayName
        {
            get
            {
                return Resources.ResourceManager.GetString(base.DisplayName);
            }
        }
    }
}
