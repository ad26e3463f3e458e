/*
 * Builds one DELETE statement for a table from the schema, table name and optional condition text
 * stored by the constructor. The condition is inserted as raw SQL text.
 */
using System.Collections.Generic;
using System.Linq;

namespace PostgreSql
{
    public class DeleteSqlBuilder
    {
        public const string commandStr = "DELETE FROM";

        #region 私有变量
        private string _tableName = "";
        private string _queryStr = "";
        private string _tableSchema = "";
        #endregion


        public DeleteSqlBuilder(string tableSchema, string tableName, string queryStr = "")
        {
            _tableName = tableName;
            _queryStr = queryStr;
            _tableSchema= tableSchema;
        }

        public string GetDeleteSql()
        {
            List<string> sqlItemList = new List<string>();

            sqlItemList.Add(commandStr);
            sqlItemList.Add(NpgsqlDButilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            // A null or empty condition leaves out WHERE, so the statement deletes every row.
            // Example: condition "id = 1" gives DELETE FROM <wrapped table> WHERE id = 1;
            if (!string.IsNullOrEmpty(_queryStr))
            {
                sqlItemList.Add("WHERE");
                sqlItemList.Add(_queryStr);
            }

            return string.Join(" ", sqlItemList) + ";";
        }
    }
}
