/*
 * Formula property whose recommended values come from a resource key. Setting SRRecommendedValues
 * stores the key and fills RecommendedValues with the translated text. The getter returns the key,
 * which ResolveEnumValueByResource reads.
 */
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class SRFormulaPropertyAttribute : FormulaPropertyAttribute 
    {
        private string _srRecommendedValues;

        public string SRRecommendedValues
        {
            get => _srRecommendedValues;
            set
            {
                _srRecommendedValues = value;
                RecommendedValues = Resource.ResourceManager.GetString(value);

            }
        }
    }
}
