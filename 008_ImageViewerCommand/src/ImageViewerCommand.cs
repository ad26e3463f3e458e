/*
 * Declares a Forguncy command whose one required formula property names a target cell, plus
 * attributes that turn resource keys into the localized names, categories and descriptions shown
 * in the designer.
 */
using System.ComponentModel;
using System.Text;
using GrapeCity.Forguncy.Commands;
using System.ComponentModel.DataAnnotations;
using GrapeCity.Forguncy.Plugin;

namespace ImageViewerCommand
{
    [Designer("ImageViewerCommand.ImageViewerCommandDesigner, ImageViewerCommand")]
    [Icon("pack://application:,,,/ImageViewerCommand;component/Resources/Icon.png")]
    [ResourcesCategory("ImageViewerCommand_CategoryName")]
    public class ImageViewerCommand : Command
    {
        [Required]
        [FormulaProperty(true,false)]
        [ResourcesDisplayName("TargetCell")]
        [ResourcesDescription("TargetCellTips")]

        public object TargetCell { get; set; }

        public override string ToString()
        {
            return Properties.Resources.ImageViewerCommand_DisplayName;
        }

        public override CommandScope GetCommandScope()
        {
            // Every instance reports the same scope, made by casting a fixed integer to the enum.
            return (CommandScope)551;
        }
    }
    public class ResourcesDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        /// <summary>
        /// The key is looked up again on each read, and an unknown key gives null.
        /// </summary>
        public override string DisplayName => Properties.Resources.ResourceManager.GetString(base.DisplayName);
    }

    public class ResourcesCategoryAttribute : System.ComponentModel.CategoryAttribute
    {
        /// <summary>
        /// Unlike the display name, the category text is resolved once, when the attribute is
        /// constructed.
        /// </summary>
        public ResourcesCategoryAttribute(string category) : base(Properties.Resources.ResourceManager.GetString(category))
        {
        }
    }

    public class ResourcesDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string category) : base(Properties.Resources.ResourceManager.GetString(category))
        {
        }
    }
}
