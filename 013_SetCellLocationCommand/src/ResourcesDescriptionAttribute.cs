/*
 * Description attribute whose constructor text is a resource key. Each read of Description looks
 * the key up in the project resources, and GetString returns null for an unknown key.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace SetCellLocationCommand
{
    public class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description) : base(description)
        {
        }

        public override String Description    
    {      
            get  
            {
                return Properties.Resources.ResourceManager.GetString(base.Description);
            }   
        }
    }
}
