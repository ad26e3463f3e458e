/*
 * Display name attribute that keeps a resource key and resolves it on each read; a missing key
 * gives null.
 */
using System.ComponentModel;
using JsonUtilityCommand.Properties;

namespace JsonUtilityCommand
{
    public class ResourcesDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override string DisplayName => Resources.ResourceManager.GetString(base.DisplayName);
    }
}
