/*
 * A description attribute that stores a resource key. Each read of Description turns that key into
 * text through the project resources, using the current UI culture.
 */
using System;
using System.ComponentModel;
using TabManager.Properties;

namespace TabManager.Attribute
{
    class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description)
            : base(description)
        {
        }

        public override string Description
        {
            get
            {
                return Resources.ResourceManager.GetString(base.Description);
            }
        }
    }
}
