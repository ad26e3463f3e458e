/*
 * Assembles one DELETE statement for a schema-qualified table, adding a WHERE clause only when a
 * condition string is given. The condition is inserted verbatim, so callers pass finished T-SQL.
 */
using System.Collections.Generic;

namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    internal class DeleteSqlBuilder
    {
        public const string commandStr = "DELETE FROM";
        readonly string _tableName;
        readonly string _queryStr;
        private readonly string _tableSchema;

        public DeleteSqlBuilder(string tableSchema , string tableName, string queryStr = "")
        {
            _tableName = tableName;
            _queryStr = queryStr;
            _tableSchema = tableSchema;
        }

        public string GetDeleteSql()
        {
            List<string> listSql = new List<string>();
            listSql.Add(commandStr);
            listSql.Add(AzureSynapseDButilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            // A null or empty condition leaves out WHERE, so the statement deletes every row.
            if (!string.IsNullOrEmpty(_queryStr))
            {
                listSql.Add("WHERE");
                listSql.Add(_queryStr);
            }

            return string.Join(" ", listSql) + ";";
        }
    }
}
