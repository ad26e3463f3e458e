/*
 * Parses an operation-type string as an integer and unboxes it into the enum type T. Non-numeric
 * text gives false and the default value. Any integer succeeds, whether or not T defines a member
 * for it.
 */
using GrapeCity.Forguncy.Commands;

namespace UserManagementCommandsV2
{
    public static class CommandOperatorProviderExtensions
    {
        public static bool TryResolveEnumParam<T>(this ICommandOperatorProvider provider, string paramValue, out T resolved)
        {
            resolved = default;
            if (int.TryParse(paramValue, out int intValue))
            {
                resolved = (T)(object)intValue;
                return true;
            }
            return false;
        }
    }
}
