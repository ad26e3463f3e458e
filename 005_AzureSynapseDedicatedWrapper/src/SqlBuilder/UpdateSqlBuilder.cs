/*
 * Assembles one UPDATE statement for a schema-qualified table from a ready SET list and an
 * optional WHERE condition, both inserted verbatim. Parameter values travel in a dictionary and
 * are bound through the shared Common helper. The placeholders in the SET or WHERE text therefore
 * need matching keys.
 */
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    internal class UpdateSqlBuilder
    {
        public const string commandStr = "UPDATE";
        readonly string _tableName;
        readonly string _columnValueStr;
        readonly string _expressionStr;
        private readonly string _tableSchema;
        readonly Dictionary<string, object> _valuesParameters;

        public UpdateSqlBuilder(string tableSchema, string tableName, string columnValueStr, string expressionStr = "",
            Dictionary<string, object> valuesParameters = null)
        {
            _tableName = tableName;
            _columnValueStr = columnValueStr;
            _expressionStr = expressionStr;
            _valuesParameters = valuesParameters;
            _tableSchema = tableSchema;
        }

        /// <summary>
        /// Uses the same binding rules as inserts: null becomes DBNull.Value and sbyte is widened
        /// to int.
        /// </summary>
        public void GetInsertValuesParameters(SqlParameterCollection parameters)
        {
            Common.GetInsertValuesParameters(_valuesParameters, parameters);
        }

        public string GetUpdateSql()
        {
            List<string> listSql = new List<string>();
            listSql.Add(commandStr);
            listSql.Add(AzureSynapseDButilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            listSql.Add("SET");
            listSql.Add(_columnValueStr);
            // Without a condition, every row of the table is updated.
            if (!string.IsNullOrEmpty(_expressionStr))
            {
                listSql.Add("WHERE");
                listSql.Add(_expressionStr);
            }

            return string.Join(" ", listSql) + ";";
        }
    }
}
