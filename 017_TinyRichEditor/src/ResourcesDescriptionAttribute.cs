/*
 * Localizes descriptions by keeping the resource key and resolving it on each read of Description.
 */
using System.ComponentModel;

namespace TinyRichEditor
{
    public class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description) : base(description)
        {
        }

        public override string Description
        {
            get { return Resource.ResourceManager.GetString(base.Description); }
        }
    }
}
