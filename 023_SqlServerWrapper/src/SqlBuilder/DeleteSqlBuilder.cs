/*
 * Composes DELETE FROM <table> with an optional WHERE clause supplied as ready text.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace SqlServerWrapper.SqlBuilder
{
    internal class DeleteSqlBuilder
    {
        public const string commandStr = "DELETE FROM";

        private string _tableSchema = "";
        private string _tableName = "";
        private string _queryStr = "";
        
        public DeleteSqlBuilder(string tableSchema, string tableName, string queryStr = "")
        {
            _tableName = tableName;
            _queryStr = queryStr;
            _tableSchema = tableSchema;
        }

        public string GetDeleteSql()
        {
            List<string> sqlStr = new List<string>();
            sqlStr.Add(commandStr);
            sqlStr.Add(SqlServerDButilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            
            // With a null or empty query string there is no WHERE, so the statement targets every
            // row.
            if (!string.IsNullOrEmpty(_queryStr))
            {
                sqlStr.Add("WHERE");
                sqlStr.Add(_queryStr);
            }
            
            
            return string.Join(" ", sqlStr) + ";";
        }
    }
}
