/*
 * Holds the pieces of a HANA INSERT statement: table, schema, column-list text, VALUES text and
 * named parameter values, all fixed at construction. GetInsertBaseSql joins them into the
 * statement text. GetInsertValuesParameters adds the matching HanaParameter objects to a command's
 * collection. The parameter names used in the VALUES text must match the dictionary keys for the
 * two to line up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;
using Sap.Data.Hana;
using DBNull = System.DBNull;

namespace HanaDbWrapper
{
    internal class InsertSqlBuilder
    {
        Dictionary<string, Object> _valuesParameters;
        Dictionary<string, string> _parameterColNames;

        private string _tableName = "";
        public const string commandStr = "INSERT INTO";
        private string _columnStr = "";
        private string _valuesStr = "";
        private string _tableSchema = "";

        public InsertSqlBuilder(string tableSchema, string tableName, string columnStr = "", string valueStr = "", Dictionary<string, Object> valuesParameters = null,
            Dictionary<string, string> parameterColNames = null)
        {
            _tableName = tableName;
            _columnStr = columnStr;
            _valuesStr = valueStr;
            _valuesParameters = valuesParameters;
            _tableSchema = tableSchema;
            _parameterColNames = parameterColNames;
        }


        public void GetInsertValuesParameters(HanaParameterCollection parameters, Dictionary<string, string> typeDic)
        {
            // Each entry becomes a HanaParameter named by its key, with null mapped to
            // DBNull.Value so the database receives SQL NULL.
            foreach (var item in _valuesParameters)
            {
                object value = item.Value ?? DBNull.Value;
                parameters.Add(new HanaParameter(item.Key, value));
            }
        }

        protected string GetInsertBaseSql()
        {
            var commandParts = new List<string>();
            commandParts.Add(commandStr);
            commandParts.Add(HanaDbUtilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            // The column list is optional; without it, the VALUES text must follow the table's own
            // column order. The parts are joined with single spaces: INSERT INTO, the name from
            // GetWrapperFullName, the optional column text, VALUES, then the values text.
            if (!string.IsNullOrEmpty(_columnStr))
            {
                commandParts.Add(_columnStr);
            }
            commandParts.Add("VALUES");
            commandParts.Add(_valuesStr);

            return string.Join(" ", commandParts);
        }
    }
}
