/*
 * Looks up localized strings with a fallback. A null or empty name, or a key missing from the
 * resources, comes back unchanged, so an absent key "Foo" returns "Foo". SupportedCulture lazily
 * builds the four cultures in the order that ResolveEnumValueByResource searches them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UserManagementCommandsV2
{
    internal static class ResourceHelper
    {
        public static string GetString(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            var str = Resource.ResourceManager.GetString(name);
            if (str == null)
            {
                return name;
            }
            return str;
        }

        public static Lazy<List<CultureInfo>> SupportedCulture = new Lazy<List<CultureInfo>>(() =>
        {
            return new List<CultureInfo>()
            {
                new CultureInfo("en"),
                new CultureInfo("zh-CN"),
                new CultureInfo("ja"),
                new CultureInfo("ko-KR")
            };
        });
    }
}
