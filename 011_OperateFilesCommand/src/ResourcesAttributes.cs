/*
 * Attribute subclasses that treat their constructor argument as a resource key and look up the
 * localized text in the Resources manager.
 */
using System.ComponentModel;

namespace OperateFilesCommand
{
    public class ResourcesDisplayNameAttribute: DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        /// <summary>
        /// The lookup runs on every read and uses the current UI culture. A key with no entry gives
        /// null.
        /// </summary>
        public override string DisplayName => Properties.Resources.ResourceManager.GetString(base.DisplayName);
    }

    public class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description) : base(description)
        {
        }

        public override string Description => Properties.Resources.ResourceManager.GetString(base.Description);
    }

    public class ResourcesCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// This attribute resolves its text once, in the constructor, instead of on each read.
        /// </summary>
        public ResourcesCategoryAttribute(string category) :base(Properties.Resources.ResourceManager.GetString(category))
        {
        }

    }
}
