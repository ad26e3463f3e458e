/*
 * Assembles INSERT statements whose body is DEFAULT VALUES, a VALUES list, or caller-supplied
 * select text, as chosen by SelectValueOption. Column and value text are inserted verbatim. The
 * value dictionary is bound separately through GetInsertValuesParameters, so the placeholders in
 * the value text must match its keys.
 */
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    /// <summary>
    /// Values is 0, so the default value of this enum selects the VALUES form.
    /// </summary>
    public enum SelectValueOption
    {
        None = 1,
        Values = 0,
        DEFAULT = 2,
        Select = 3
    }

    internal class InsertSqlBuilder
    {
        public const string commandStr = "INSERT INTO";
        readonly string _tableName;
        readonly string _columnStr;
        readonly string _select_stmt;
        readonly string _valuesStr;
        readonly Dictionary<string, object> _valuesParameters;
        readonly SelectValueOption _selectValueOption;
        readonly string _tableSchema;

        public InsertSqlBuilder(string tableSchema, string tableName, SelectValueOption selectValueOption,
            string columnStr = "", string valueStr = "", Dictionary<string, object> valuesParameters = null,
            string select_stmt = "")
        {
            _tableName = tableName;
            _selectValueOption = selectValueOption;
            _columnStr = columnStr;
            _select_stmt = select_stmt;
            _valuesStr = valueStr;
            _valuesParameters = valuesParameters;
            _tableSchema = tableSchema;
        }

        /// <summary>
        /// Call this on the command that runs the generated text so its placeholders receive
        /// values; null entries become DBNull.Value.
        /// </summary>
        public void GetInsertValuesParameters(SqlParameterCollection parameters)
        {
            Common.GetInsertValuesParameters(_valuesParameters, parameters);
        }

        protected string getInsertBaseSql()
        {
            List<string> listSql = new List<string>();
            listSql.Add(commandStr);
            listSql.Add(AzureSynapseDButilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            // An empty column string is skipped, so the statement then relies on the table's own
            // column order.
            if (!string.IsNullOrEmpty(_columnStr))
            {
                listSql.Add(_columnStr);
            }
            if (_selectValueOption == SelectValueOption.DEFAULT)
            {
                listSql.Add("DEFAULT VALUES");
            }
            else if (_selectValueOption == SelectValueOption.Values)
            {
                listSql.Add("VALUES");
                listSql.Add(_valuesStr);
            }
            else
            {
                // Both None and Select land here and append the select text as given.
                listSql.Add(_select_stmt);
            }

            return string.Join(" ", listSql) + ";";
        }
    }
}
