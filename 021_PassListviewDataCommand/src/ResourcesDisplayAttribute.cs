/*
 * Attributes that treat the text they are given as a resource key and, when read, return the
 * string stored under that key in the project's resources.
 */
using System.ComponentModel;

namespace PassListviewDataCommand
{
    public class ResourcesDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName)
        { }

        /// <summary>
        /// The key stays in the base property, and ResourceManager.GetString returns null for a key
        /// it does not have.
        /// </summary>
        public override string DisplayName => Properties.Resources.ResourceManager.GetString(base.DisplayName);
    }

    public class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description) : base(description)
        { }

        public override string Description => Properties.Resources.ResourceManager.GetString(base.Description);
    }
}
