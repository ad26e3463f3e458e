/*
 * Builds a DELETE statement for one schema-qualified table, adding WHERE and the given condition
 * text only when the condition is non-empty, as in "DELETE FROM <table> WHERE <condition>;".
 */
using System.Collections.Generic;

namespace TiberoDbWrapper
{
    public class DeleteSqlBuilder
    {
        public const string commandStr = "DELETE FROM";
        private string _tableName = "";
        private string _queryStr = "";
        private string _tableSchema="";

        public DeleteSqlBuilder(string tableSchema,string tableName, string queryStr = "")
        {
            _tableName = tableName;
            _queryStr = queryStr;
            _tableSchema = tableSchema;
        }

        public string GetDeleteSql()
        {
            List<string> result = new List<string>();

            result.Add(commandStr);
            result.Add(TiberoDButilities.Instance.GetWrapperFullName(_tableName,_tableSchema));

            // An empty condition yields a statement with no WHERE clause, which applies to every
            // row.
            if (!string.IsNullOrEmpty(_queryStr))
            {
                result.Add("WHERE");
                result.Add(_queryStr);
            }


            return string.Join(" ", result) + ";";
        }

    }
}
