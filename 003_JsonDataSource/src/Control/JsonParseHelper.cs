/*
 * Turns a JSON text into the dotted paths of its property names, and splits such a path into its
 * parent. The public GetPropertyNames parses the text and hands the token to a recursive private
 * iterator. That iterator joins each key to its parent path through GetFullName, and GetParentName
 * undoes one level of that join.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonDataSource.Control
{
    public class JsonParseHelper
    {
        /// <summary>
        /// 属性路径分隔符名
        /// </summary>
        public static readonly string JsonPathSeparator = ".";

        /// <summary>
        /// 将Json字符串解析为属性名列表
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns>属性名列表，如果没有可用属性名（jsonString为null、空、其他类型JToken），返回null</returns>
        public static List<string> GetPropertyNames(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
                return null;
            var jToken = JsonConvert.DeserializeObject(jsonString) as JToken;
            // Invalid JSON throws from DeserializeObject, and callers catch it. A top-level value
            // that is not an object or array does not come back as a JToken, so it gives an empty
            // list rather than null. Distinct drops paths that occur twice, as when a key "a.b"
            // sits beside an object "a" holding "b".
            return GetPropertyNames(jToken).Distinct().ToList();
        }

        /// <summary>
        /// Yields each object key as a path, followed by that key's descendants, depth first. For
        /// {"a":{"b":1},"c":[{"d":2}]} it yields "a", "a.b", "c", "c.d".
        /// </summary>
        private static IEnumerable<string> GetPropertyNames(JToken data, string parentName = null)
        {
            if (data == null)
                yield break;

            switch (data.Type)
            {
                case JTokenType.Object:
                    var obj = data as JObject;
                    foreach (var item in obj)
                    {
                        var name = GetFullName(parentName, item.Key);
                        yield return name;
                        foreach (var subName in GetPropertyNames(item.Value, name))
                            yield return subName;
                    }

                    break;
                // An array adds no level to the path, so its first item's keys appear directly
                // under the array's own name. Items after the first are never read, and an empty
                // array yields nothing below it.
                case JTokenType.Array:
                    var arr = data as JArray;
                    if (arr.Count > 0)
                    {
                        //取第一项，不遍历全部
                        foreach (var subName in GetPropertyNames(arr[0], parentName))
                            yield return subName;
                    }

                    break;
            }
        }

        private static string GetFullName(string parentName, string currentName)
        {
            if (string.IsNullOrEmpty(parentName))
                return currentName;

            return parentName + JsonPathSeparator + currentName;
        }

        /// <summary>
        /// 获取父节点路径名
        /// </summary>
        /// <param name="fullName">完整路径名</param>
        /// <returns>父节点路径名，无父节点，返回null</returns>
        public static string GetParentName(string fullName)
        {
            // fullName must not be null. For "a.b.c" this returns "a.b", and a name with no
            // separator has no parent.
            var index = fullName.LastIndexOf(JsonPathSeparator);
            if (index == -1)
                return null;
            return fullName.Substring(0, index);
        }
    }
}
