/*
 * Description attribute that keeps a resource key and looks up its text on every read, so the
 * culture current at that moment applies.
 */
using System.ComponentModel;
using JsonUtilityCommand.Properties;

namespace JsonUtilityCommand
{
    public class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description) : base(description)
        {
        }

        public override string Description => Resources.ResourceManager.GetString(base.Description);
    }
}
