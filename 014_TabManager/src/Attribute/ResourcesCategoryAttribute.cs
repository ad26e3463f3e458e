/*
 * A category attribute that takes a resource key and looks up the category text from the project
 * resources once, when the attribute is constructed.
 */
using System;
using System.ComponentModel;
using TabManager.Properties;

namespace TabManager.Attribute
{
    class ResourcesCategoryAttribute : CategoryAttribute
    {
        public ResourcesCategoryAttribute(string category)
            : base(Resources.ResourceManager.GetString(category))
        {
        }
    }
}
