/*
 * Builds a DELETE FROM statement for a schema-qualified table, with an optional WHERE clause.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Linq;

namespace OracleWrapper.SqlBuilder
{
    class DeleteSqlBuilder
    {
        #region 字段

        public const string commandStr = "DELETE FROM";

        private string _tableName = "";
        private string _queryStr = "";
        private string _tableSchema = "";

        #endregion

        public DeleteSqlBuilder(string tableSchema, string tableName, string queryStr = "")
        {
            this._tableName = tableName;
            this._queryStr = queryStr;
            _tableSchema = tableSchema;
        }

        public string GetDeleteSql()
        {
            List<string> stringList = new List<string>();
            stringList.Add(commandStr);
            stringList.Add(OracleDBUtilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            // The condition is inserted verbatim; without one, the statement has no WHERE and
            // targets every row.
            if (!string.IsNullOrEmpty(_queryStr))
            {
                stringList.Add("WHERE");
                stringList.Add(_queryStr);
            }
            return string.Join(" ", stringList);
        }
    }
}
