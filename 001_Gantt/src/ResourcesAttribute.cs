/*
 * Attribute subclasses that store a resource key and return the matching string from
 * Resource.ResourceManager for the current UI culture. Display names, descriptions and category
 * headers are looked up on every read. ResourcesCategoryAttribute instead resolves its key once,
 * in its constructor.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System.ComponentModel;

namespace Gantt
{
    /// <summary>
    /// 国际化资源 DisplayName
    /// </summary>
    public class ResourcesDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override string DisplayName
        {
            get
            {
                return Resource.ResourceManager.GetString(base.DisplayName)!;
            }
        }
    }

    /// <summary>
    /// 国际化资源 Description
    /// </summary>
    public class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description) : base(description)
        {
        }

        public override string Description
        {
            get
            {
                return Resource.ResourceManager.GetString(base.Description)!;
            }
        }
    }

    /// <summary>
    /// 国际化资源 DesignCategoryHeader
    /// </summary>
    public class ResourcesCategoryHeaderAttribute : CategoryHeaderAttribute
    {
        public ResourcesCategoryHeaderAttribute(string header) : base(header)
        {
        }

        public override string CategoryHeader
        {
            get
            {
                return Resource.ResourceManager.GetString(base.CategoryHeader);
            }
        }
    }

    /// <summary>
    /// 国际化资源 DesignCategory
    /// </summary>
    public class ResourcesCategoryAttribute : CategoryAttribute
    {
        public ResourcesCategoryAttribute(string category) : base(Resource.ResourceManager.GetString(category)!)
        {
        }
    }


    /// <summary>
    /// Stores the raw Columns key on set and translates it on get; a null key stays null rather
    /// than being looked up.
    /// </summary>
    internal class SRBindingDataSourcePropertyAttribute : BindingDataSourcePropertyAttribute
    {
        public override string? Columns
        {
            get
            {
                return base.Columns == null ? null : Resource.ResourceManager.GetString(base.Columns);
            }
            set
            {
                base.Columns = value;
            }
        }
    }
}
