/*
 * Lists the dotted property paths in a JSON sample, which the deserialize command uses to describe
 * object and list parameters. The public method parses the text and removes duplicates. The
 * private iterator walks the token tree depth-first, and GetFullName joins each key onto its
 * parent's path with JsonPathSeparator.
 */
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace JsonUtilityCommand
{
    public static class JsonParseHelper
    {
        public static readonly string JsonPathSeparator = ".";

        /// <summary>
        /// Returns dotted paths for every nested object property, parents before children; for
        /// {"a":{"b":1}} the result is "a", "a.b". An array gives the paths of its first item.
        /// </summary>
        public static List<string> GetPropertyNames(string jsonString)
        {
            // Null or empty input gives an empty list without parsing.
            if (string.IsNullOrEmpty(jsonString)) return new List<string>();

            // A top-level JSON primitive is not a JToken after deserializing, so the cast gives
            // null and the list is empty. Distinct is needed when a dotted key matches a nested
            // path: {"a.b":1,"a":{"b":2}} yields a.b twice.
            return GetPropertyNames(JsonConvert.DeserializeObject(jsonString) as JToken, null).Distinct().ToList();
        }

        private static IEnumerable<string> GetPropertyNames(JToken data, string parentName = null)
        {

            if (data == null)
            {
                yield break;
            }

            switch (data.Type)
            {
                case JTokenType.Object:
                    foreach (var item in (data as JObject))
                    {
                        var fullName = GetFullName(parentName, item.Key);
                        yield return fullName;

                        // Primitive values add no deeper paths.
                        foreach (var jToken in GetPropertyNames(item.Value, fullName))
                        {
                            yield return jToken;
                        }
                    }

                    break;

                case JTokenType.Array:
                    var array = (JArray)data;
                    if (array.Count > 0)
                    {
                        // The item is walked with the array's own parent name, so {"a":[{"b":1}]}
                        // gives a and a.b; an empty array adds nothing.
                        foreach (var jToken in GetPropertyNames(array[0], parentName))
                        {
                            yield return jToken;
                        }
                    }

                    break;
            }
        }

        private static string GetFullName(string parentName, string currentName)
        {
            // Top-level keys have no parent and keep their bare name.
            if (string.IsNullOrEmpty(parentName)) return currentName;

            return parentName + JsonPathSeparator + currentName;
        }
    }
}
