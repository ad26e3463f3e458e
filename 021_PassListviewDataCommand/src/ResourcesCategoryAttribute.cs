/*
 * A category attribute whose display text is looked up by key in the project's resources.
 */
using System.ComponentModel;

namespace PassListviewDataCommand
{
    public class ResourcesCategoryAttribute : CategoryAttribute
    {
        public ResourcesCategoryAttribute(string category)
            : base(Properties.Resources.ResourceManager.GetString(category))
        {

        }
    }

}
