/*
 * Attribute subclasses that take a resource key instead of literal text, so designer display names
 * and descriptions come from the localized resources.
 */
using ImportExportCSV.Properties;
using System.ComponentModel;

namespace ImportExportCSV
{
    /// <summary>
    /// 支持国际化的描述
    /// </summary>
    public class ResourceDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// The argument is looked up in the resource manager, and the string found is what the base
        /// attribute receives.
        /// </summary>
        public ResourceDisplayNameAttribute(string displayName) :
            base(Resources.ResourceManager.GetString(displayName))
        {
        }
    }

    /// <summary>
    /// 支持国际化的描述
    /// </summary>
    public class ResourceDescriptionAttribute : DescriptionAttribute
    {
        public ResourceDescriptionAttribute(string displayName) :
            base(Resources.ResourceManager.GetString(displayName))
        {
        }
    }
}
