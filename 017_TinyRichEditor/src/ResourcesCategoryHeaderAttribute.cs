/*
 * Localizes category headers: the stored key is resolved through the resource manager each time
 * the header is read.
 */
using GrapeCity.Forguncy.CellTypes;

namespace TinyRichEditor
{
    // 用于国际化 CategoryHeaderAttribute
    public class ResourcesCategoryHeaderAttribute : CategoryHeaderAttribute
    {
        public ResourcesCategoryHeaderAttribute(string categoryHeader) : base(categoryHeader)
        {
        }

        public override string CategoryHeader
        {
            get
            {
                // base.CategoryHeader holds the key passed to the constructor, not the displayed
                // text.
                return Resource.ResourceManager.GetString(base.CategoryHeader);
            }
        }
    }
}
