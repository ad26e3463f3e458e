/*
 * Builds Oracle statements to create, drop or migrate a view. Migration first creates or replaces
 * the view under its new name from the given query, so a view always exists during the change. It
 * then drops the old name only when the name has changed.
 */
using System.Collections.Generic;

namespace OracleWrapper.SqlBuilder
{
    internal class ViewSqlBuilder
    {
        public string GetCreateViewSql(string tableSchema, string viewName, string sqlBody)
        {
            return "CREATE VIEW " + OracleDBUtilities.Instance.GetWrapperFullName(viewName, tableSchema) + " AS " + sqlBody;
        }

        public string GetDropViewSql(string tableSchema, string viewName)
        {
            return "DROP VIEW " + OracleDBUtilities.Instance.GetWrapperFullName(viewName, tableSchema);
        }

        /// <summary>
        /// 先创建再删除
        /// </summary>
        public IEnumerable<string> GetMigrateViewSql(string tableSchema, string oldViewName, string newViewName, string createSql)
        {
            yield return "CREATE OR REPLACE VIEW " + OracleDBUtilities.Instance.GetWrapperFullName(newViewName, tableSchema) + " AS " + createSql;

            // Names that differ only in case count as equal, so no drop is emitted for them.
            if (!string.Equals(oldViewName, newViewName, System.StringComparison.InvariantCultureIgnoreCase))
            {
                yield return this.GetDropViewSql(tableSchema, oldViewName);
            }
        }
    }
}
