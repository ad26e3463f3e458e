/*
 * Builds CREATE VIEW and DROP VIEW statements, and renames a view by recreating it, using a
 * schema-qualified view name.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Collections.Generic;
using static TiberoDbWrapper.TiberoDButilities;

namespace TiberoDbWrapper
{
    class ViewSqlBuilder
    {
        

        public string GetCreateViewSql(string tableSchema, string viewName, string sqlBody)
        {
            // Trailing spaces and semicolons in the body are trimmed so that exactly one semicolon
            // ends the statement.
            return $"CREATE VIEW {Instance.GetWrapperFullName(viewName, tableSchema)} AS {sqlBody}".TrimEnd(' ', ';') + ";";
        }

        public string GetDropViewSql(string tableSchema, string viewName)
        {
            return $"DROP VIEW {Instance.GetWrapperFullName(viewName, tableSchema)};";
        }

       

        /// <summary>
        /// Statements are yielded lazily. The new view is created or replaced first, and the old
        /// one is dropped only when the names differ ignoring case, since otherwise the drop would
        /// remove the view just made.
        /// </summary>
        public IEnumerable<string> GetMigrateViewSql(string tableSchema, string oldViewName, string newViewName, string createSql)
        {
            var sql = $"CREATE OR REPLACE VIEW {Instance.GetWrapperFullName(newViewName, tableSchema)} AS {createSql}";
            yield return sql.TrimEnd(' ', ';') + ";";

            if (!string.Equals(oldViewName, newViewName, StringComparison.InvariantCultureIgnoreCase))
            {
                yield return GetDropViewSql(tableSchema, oldViewName);
            }
        }
    }
}
