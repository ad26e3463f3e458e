/*
 * Builds UPDATE <table> SET <assignments> with an optional WHERE clause, both given as ready text,
 * and forwards the parameter values for those texts to a command via
 * Common.GetInsertValuesParameters.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace SqlServerWrapper.SqlBuilder
{
    internal class UpdateSqlBuilder
    {
        public const string commandStr = "UPDATE";
        private string _tableSchema;
        private string _tableName = "";
        private string _columnValueStr = "";
        private string _expressionStr = "";
        private Dictionary<string, object> _valuesParameters;


        public UpdateSqlBuilder(string tableSchema, string tableName, string columnValueStr, string expressionStr = "", Dictionary<string,object> valuesParameters = null)
        {
            _tableName = tableName;
            _columnValueStr = columnValueStr;
            _expressionStr = expressionStr;
            _valuesParameters= valuesParameters;
            _tableSchema = tableSchema;
        }

        public void GetInsertValuesParameters(SqlParameterCollection parameters)
        {
            Common.GetInsertValuesParameters(_valuesParameters, parameters);
        }

        public string GetUpdateSql()
        {
            List<string> sqlStr = new List<string>();
            sqlStr.Add(commandStr);
            sqlStr.Add(SqlServerDButilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            sqlStr.Add("SET");
            sqlStr.Add(_columnValueStr);

            // An empty expression leaves out WHERE, so every row is updated.
            if (!string.IsNullOrEmpty(_expressionStr))
            {
                sqlStr.Add("WHERE");
                sqlStr.Add(_expressionStr);
            }
            return string.Join(" ", sqlStr) + ";";
        }
    }
}
