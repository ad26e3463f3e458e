/*
 * Builds SQL Server view statements from a schema, a view name and a SELECT body. Migration alters
 * the view in place when the name is unchanged, and otherwise creates the new view and then drops
 * the old one.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Collections.Generic;

namespace SqlServerWrapper
{
    class ViewSqlBuilder
    {
        public string GetCreateViewSql(string tableSchema, string viewName, string sqlBody)
        {
            // Trailing semicolons of the body are trimmed and exactly one is appended, so a body
            // ending in select 1;; ends in select 1;.
            return ("CREATE VIEW " + SqlServerDButilities.Instance.GetWrapperFullName(viewName, tableSchema) + " AS " + sqlBody).TrimEnd(';') + ";";
        }

        public string GetEditViewSql(string tableSchema, string viewName, string sqlBody)
        {
            return ("ALTER VIEW " + SqlServerDButilities.Instance.GetWrapperFullName(viewName, tableSchema) + " AS " + sqlBody).TrimEnd(';') + ";";
        }

        public string GetDropViewSql(string tableSchema, string viewName)
        {
            return $"DROP VIEW " + SqlServerDButilities.Instance.GetWrapperFullName(viewName, tableSchema) + ";";
        }

        public IEnumerable<string> GetMigrateViewSql(string tableSchema, string oldViewName, string newViewName, string sqlBody)
        {
            if(oldViewName==newViewName)
            {
                yield return GetEditViewSql(tableSchema, newViewName, sqlBody);
            }
            else
            {
                yield return GetCreateViewSql(tableSchema, newViewName, sqlBody);
                yield return GetDropViewSql(tableSchema, oldViewName);
            }
        }
    }
}
