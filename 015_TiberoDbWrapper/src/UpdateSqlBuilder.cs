/*
 * Builds an UPDATE statement for one schema-qualified table, inserting the SET text as given,
 * adding a WHERE clause only when the expression is non-empty, and ending with a semicolon. Value
 * parameters from the stored dictionary are attached through Common, which puts them ahead of the
 * command's existing parameters.
 */
using System.Collections.Generic;
using System.Data.OleDb;

namespace TiberoDbWrapper
{
    class UpdateSqlBuilder
    {
        public const string commandStr = "UPDATE";
        private Dictionary<string, object?>? _valuesParameters;
        private string _tableName = "";
        private string _columnValueStr = "";
        private string _expressionStr = "";
        private string _tableSchema = "";

        public UpdateSqlBuilder(string tableSchema, string tableName, string columnValueStr, string expressionStr = "", Dictionary<string, object?>? valuesParameters = null)
        {
            _tableName = tableName;
            _columnValueStr = columnValueStr;
            _expressionStr = expressionStr;
            _valuesParameters = valuesParameters;
            _tableSchema = tableSchema;
        }

        
        public void GetInsertValuesParameters(OleDbParameterCollection parameters)
        {
            Common.GetInsertValuesParameters(_valuesParameters, parameters);
        }

        public string GetUpdateSql()
        {
            List<string> result = new List<string>();

            result.Add(commandStr);
            result.Add(TiberoDButilities.Instance.GetWrapperFullName(_tableName,_tableSchema));
            result.Add("SET");
            result.Add(_columnValueStr);

            // With an empty expression the statement has no WHERE clause and applies to every row.
            if (!string.IsNullOrEmpty(_expressionStr))
            {
                result.Add("WHERE");
                result.Add(_expressionStr);
            }


            return string.Join(" ", result) + ";";
        }

    }
}
