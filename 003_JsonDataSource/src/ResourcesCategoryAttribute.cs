/*
 * Category attribute that looks up its text in the resource table once, at construction, using the
 * given key.
 */
using System.ComponentModel;

namespace JsonDataSource
{

    public class ResourcesCategoryAttribute : CategoryAttribute
    {
        public ResourcesCategoryAttribute(string category) : base(Properties.Resources.ResourceManager.GetString(category))
        {

        }
    }
}
