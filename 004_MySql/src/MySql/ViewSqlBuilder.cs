/*
 * Creates MySQL view statements: create, drop, and a migration that replaces the view under its
 * new name and then drops the old one if the name changed.
 */
using System;
using System.Collections.Generic;

namespace MySql
{
    internal class ViewSqlBuilder
    {
        public string GetCreateViewSql(string viewName, string sqlBody)
        {
            string createViewSql = "CREATE VIEW " + MySqlDButilities.Instance.GetObjectNameWithSeparator(viewName) + " AS " + sqlBody;
            // Trailing semicolons are trimmed so exactly one ends the statement; "SELECT 1;;"
            // becomes "SELECT 1;".
            return createViewSql.TrimEnd(';') + ";";
        }

        public string GetDropViewSql(string viewName)
        {
            string dropViewSql = "DROP VIEW " + MySqlDButilities.Instance.GetObjectNameWithSeparator(viewName);
            return dropViewSql + ";";
        }

        public IEnumerable<string> GetMigrateViewSql(string oldViewName, string newViewName, string sqlBody)
        {
            string createViewSql =  "CREATE OR REPLACE VIEW " + MySqlDButilities.Instance.GetObjectNameWithSeparator(newViewName) + " AS " + sqlBody;
            yield return createViewSql.TrimEnd(';') + ";";
            // Case is ignored, so renaming v1 to V1 yields only the CREATE OR REPLACE statement.
            // Statements are produced lazily as the caller enumerates.
            if(!string.Equals(oldViewName, newViewName, StringComparison.InvariantCultureIgnoreCase))
            {
                yield return GetDropViewSql(oldViewName);
            }
        }
    }
}
