/*
 * Localizes the designer text of the plugin's properties. Each attribute subclass stores the text
 * it is given as a resource key. When the designer reads that text back, the attribute looks the
 * key up in the project's resource table for the current UI culture. Display name, description,
 * and the radio and combo lists fall back to the key itself when no resource matches; the other
 * overrides return the lookup result as it is. The category text alone is looked up once, in the
 * constructor, instead of on each read.
 */
using System.Text;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using GrapeCity.Forguncy.Plugin;
using EchartsCustomCellType.Properties;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.CellTypes;

namespace EchartsCustomCellType
{
    /// <summary>
    /// The constructor argument is a resource key. For example, "ClickCommand" resolves to the
    /// localized text stored under that key, or stays "ClickCommand" when the table has no such
    /// entry.
    /// </summary>
    public class SRDisplayNameAttribute : DisplayNameAttribute
    {
        public SRDisplayNameAttribute(string displayName) : base(displayName)
        { }
        public override string DisplayName
        {
            get
            {
                return Resources.ResourceManager.GetString(base.DisplayName) ?? base.DisplayName;
            }
        }
    }
    /// <summary>
    /// Both lists are stored exactly as set and translated only when read, so a value that is not a
    /// resource key comes back unchanged.
    /// </summary>
    public class SRRadioGroupPropertyAttribute : RadioGroupPropertyAttribute
    {
        public override string DisplayList
        {
            get
            {
                return Resources.ResourceManager.GetString(base.DisplayList) ?? base.DisplayList;
            }
            set
            {
                base.DisplayList = value;
            }
        }
        public override string ValueList
        {
            get
            {
                return Resources.ResourceManager.GetString(base.ValueList) ?? base.ValueList;
            }
            set
            {
                base.ValueList = value;
            }
        }
    }
    public class SRDescriptionAttribute : DescriptionAttribute
    {
        public SRDescriptionAttribute(string description) : base(description)
        { }
        public override string Description
        {
            get
            {
                return Resources.ResourceManager.GetString(base.Description) ?? base.Description;
            }
        }
    }
    /// <summary>
    /// There is no fallback here: a key with no matching resource makes the getter return null
    /// instead of the key.
    /// </summary>
    public class SRCustomCommandObjectAttribute : CustomCommandObjectAttribute
    {
        public override string InitParamValues
        {
            get
            {
                return Resources.ResourceManager.GetString(base.InitParamValues);
            }
            set
            {
                base.InitParamValues = value;
            }
        }
    }
    /// <summary>
    /// As with InitParamValues, the lookup result is returned without falling back to the key.
    /// </summary>
    public class SRCategoryHeaderAttribute : CategoryHeaderAttribute
    {
        public SRCategoryHeaderAttribute(string categoryHeader) : base(categoryHeader)
        { }

        public override string CategoryHeader
        {
            get
            {
                return Resources.ResourceManager.GetString(base.CategoryHeader);
            }
        }
    }
    /// <summary>
    /// The item name is translated on each read, with no fallback when the key is missing.
    /// </summary>
    public class SRItemDisplayNameAttribute : ItemDisplayNameAttribute
    {
        public SRItemDisplayNameAttribute(string displayName) : base(displayName)
        { }
        public override string DisplayName
        {
            get
            {
                return Resources.ResourceManager.GetString(base.DisplayName);
            }
        }
    }
    /// <summary>
    /// The lookup runs in the constructor, so the category text is fixed in whatever culture is
    /// active when the attribute instance is created.
    /// </summary>
    public class SRCategoryAttribute : CategoryAttribute
    {
        public SRCategoryAttribute(string category) : base(Resources.ResourceManager.GetString(category))
        { }
    }
    /// <summary>
    /// Works like the radio group attribute, with read-time translation and fallback, applied to a
    /// combo box's display and value lists.
    /// </summary>
    public class SRComboPropertyAttribute : ComboPropertyAttribute
    {
        public override string DisplayList
        {
            get
            {
                return Resources.ResourceManager.GetString(base.DisplayList) ?? base.DisplayList;
            }
            set
            {
                base.DisplayList = value;
            }
        }
        public override string ValueList
        {
            get
            {
                return Resources.ResourceManager.GetString(base.ValueList) ?? base.ValueList;
            }
            set
            {
                base.ValueList = value;
            }
        }
    }
    /// <summary>
    /// An empty or null default name skips the lookup and gives an empty string; a non-empty name
    /// is translated without fallback.
    /// </summary>
    class SRListPropertyItemSettingAttribute : ListPropertyItemSettingAttribute
    {
        public override string DefaultName
        {
            get
            {
                if (!string.IsNullOrEmpty(base.DefaultName))
                {
                    return Resources.ResourceManager.GetString(base.DefaultName);
                }
                return string.Empty;
            }
            set
            {
                base.DefaultName = value;
            }
        }
    }
}
