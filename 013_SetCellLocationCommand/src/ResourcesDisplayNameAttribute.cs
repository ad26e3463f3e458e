/*
 * Display name attribute whose constructor text is a resource key. Each read of DisplayName looks
 * the key up in the project resources, and GetString returns null for an unknown key.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace SetCellLocationCommand
{
    public class ResourcesDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override String DisplayName    
    {      
            get  
            {
                return Properties.Resources.ResourceManager.GetString(base.DisplayName);
            }   
        }
    }
}
