/*
 * Builds the statements that create, drop and migrate views, with view names qualified by schema
 * through GetWrapperFullName.
 */
using HanaDbWrapper;

namespace HanaDbWrapper
{
    internal class ViewSqlBuilder
    {
        public static string GetCreateViewSql(string tableSchema, string viewName, string sqlBody)
        {
            return $"CREATE VIEW {HanaDbUtilities.Instance.GetWrapperFullName(viewName, tableSchema)} AS {sqlBody}";
        }

        public static string GetDropViewSql(string tableSchema, string viewName)
        {            
            return $"DROP VIEW {HanaDbUtilities.Instance.GetWrapperFullName(viewName, tableSchema)}";
        }

        // 把旧的视图使用 DROP 和 CREATE 作为示例
        public static IEnumerable<string> GetMigrateViewSql(string tableSchema, string oldViewName, string newViewName, string createSql)
        {
            // CREATE OR REPLACE puts the new view in place first. The old view is dropped only
            // when its name differs ignoring case, so a change of letter case alone issues no
            // drop.
            yield return $"CREATE OR REPLACE VIEW {HanaDbUtilities.Instance.GetWrapperFullName(newViewName, tableSchema)} AS {createSql}";

            if(!string.Equals(oldViewName, newViewName, StringComparison.InvariantCultureIgnoreCase))
            {
                yield return GetDropViewSql(tableSchema, oldViewName);
            }
        }
    }
}
