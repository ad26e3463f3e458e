/*
 * Category attribute that takes a resource key and resolves its text once, when the attribute is
 * constructed.
 */
using System.ComponentModel;
using JsonUtilityCommand.Properties;

namespace JsonUtilityCommand
{
    public class ResourcesCategoryAttribute : CategoryAttribute
    {
        public ResourcesCategoryAttribute(string category) : base(Resources.ResourceManager.GetString(category))
        {
        }
    }
}
