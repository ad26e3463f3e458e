/*
 * Builds view DDL: drop if it exists, create from a caller-supplied query appended after AS
 * unchanged, and a migration sequence.
 */
using System.Collections.Generic;
using GrapeCity.Forguncy.DataBaseApi;

namespace PostgreSql
{
    public class ViewSqlBuilder
    {
        public string GetDropViewSql(string tableSchema, string viewName)
        {
            return "DROP VIEW IF EXISTS " + NpgsqlDButilities.Instance.GetWrapperFullName(viewName, tableSchema);
        }

        public string GetCreateViewSql(string tableSchema, string viewName, string createSql)
        {
            return "CREATE VIEW " + NpgsqlDButilities.Instance.GetWrapperFullName(viewName, tableSchema) +
                   " AS " + createSql;
        }

        public IEnumerable<string> GetMigrateViewSql(string tableSchema, string oldViewName,
            string newViewName, string createSql)
        {
            // With the same name, CREATE VIEW would fail on the existing view, so the drop comes
            // first. With different names, the new view is created before the old one is dropped.
            // The statements are produced lazily as the caller enumerates.
            if (oldViewName == newViewName)
            {
                yield return GetDropViewSql(tableSchema, oldViewName);
                yield return GetCreateViewSql(tableSchema, newViewName, createSql);
            }
            else
            {
                yield return GetCreateViewSql(tableSchema, newViewName, createSql);
                yield return GetDropViewSql(tableSchema, oldViewName);
            }
        }
    }
}
