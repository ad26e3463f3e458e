/*
 * Sets the category text by looking up the given key in the assembly's resources.
 */
using System.ComponentModel;

namespace ImportExportCSV
{
    public class ResourcesCategoryAttribute : CategoryAttribute
    {
        public ResourcesCategoryAttribute(string category) : base(Properties.Resources.ResourceManager.GetString(category))
        {
        }
    }
}
