/*
 * Resolves a resource key into a localized property category name.
 */
using System.ComponentModel;

namespace TinyRichEditor
{

    public class ResourcesCategoryAttribute : CategoryAttribute
    {
        public ResourcesCategoryAttribute(string category) : base(Resource.ResourceManager.GetString(category))
        {
        }
    }

}
