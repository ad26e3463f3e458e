/*
 * Builds INSERT statements from a table name, optional column list and one of three row sources
 * chosen by SelectValueOption: DEFAULT VALUES, a VALUES text, or a SELECT text. State is set once
 * in the constructor. Subclasses call getInsertBaseSql for a complete statement, or
 * GetBaseInsertSqlList to append the body after their own keyword. Parameter values are kept
 * separately and copied into an Npgsql parameter collection by GetInsertValuesParameters.
 */
using Npgsql;
using System.Collections.Generic;
using System.Linq;

namespace PostgreSql
{
    public class InsertSqlBuilder
    {
        public const string commandStr = "INSERT INTO";

        #region 私有变量
        private string _tableName = "";
        private string _columnStr = "";
        private string _valuesStr = "";
        /// <summary>
        /// Parameter values keyed by parameter name. They are read only by
        /// GetInsertValuesParameters, together with _parameterColNames, which links each parameter
        /// to its column.
        /// </summary>
        private Dictionary<string, object> _valuesParameters;
        private string _select_stmt = "";
        private SelectValueOption _selectValueOption;
        private string _tableSchema = "";
        private Dictionary<string, string> _parameterColNames;
        #endregion
        public InsertSqlBuilder(string tableSchema,string tableName, SelectValueOption selectValueOption, string columnStr = "",string valueStr = "", Dictionary<string, object> valuesParameters = null, string select_stmt = "", Dictionary<string, string> parameterColNames = null)
        {
            _tableName = tableName;
            _selectValueOption = selectValueOption;
            _columnStr = columnStr;
            _select_stmt = select_stmt;
            _valuesStr = valueStr;
            _valuesParameters = valuesParameters;
            _tableSchema = tableSchema;
            _parameterColNames = parameterColNames;
        }

        /// <summary>
        /// Delegates to Common.GetInsertValuesParameters, which fills parameters from the stored
        /// values. typeDic supplies the column types used for them.
        /// </summary>
        public void GetInsertValuesParameters(NpgsqlParameterCollection parameters, Dictionary<string, string> typeDic)
        {
            Common.GetInsertValuesParameters(_valuesParameters, parameters, _parameterColNames, typeDic);
        }

        /// <summary>
        /// 获取INSERT INTO BASE SQL
        /// </summary>
        /// <returns></returns>
        protected string getInsertBaseSql()
        {
            List<string> sqlItemList = new List<string>();

            sqlItemList.Add(commandStr);
            sqlItemList.Add(NpgsqlDButilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            if (!string.IsNullOrEmpty(_columnStr))
            {
                sqlItemList.Add(_columnStr);
            }
            // Example: option VALUES with column text "(a, b)" and value text "(@p0, @p1)" gives
            // INSERT INTO <wrapped table> (a, b) VALUES (@p0, @p1) RETURNING *;
            if (_selectValueOption == SelectValueOption.DEFAULT)
            {
                sqlItemList.Add("DEFAULT VALUES");
            }
            else if (_selectValueOption == SelectValueOption.VALUES)
            {
                sqlItemList.Add("VALUES");
                sqlItemList.Add(_valuesStr);
            }
            else
            {
                sqlItemList.Add(_select_stmt);
            }

            // RETURNING * makes the statement return the inserted rows, including values filled in
            // by defaults or identity columns.
            return string.Join(" ", sqlItemList) + " RETURNING *;";
        }

        /// <summary>
        /// Unlike getInsertBaseSql, this adds no command keyword, no RETURNING and no semicolon,
        /// and uses the bare table name. The caller adds its own keyword first and its own ending.
        /// </summary>
        protected void GetBaseInsertSqlList(List<string> InsertSqlList)
        {
            InsertSqlList.Add(_tableName);
            if (!string.IsNullOrEmpty(_columnStr))
            {
                InsertSqlList.Add(_columnStr);
            }
            if (_selectValueOption == SelectValueOption.DEFAULT)
            {
                InsertSqlList.Add("DEFAULT VALUES");
            }
            else if (_selectValueOption == SelectValueOption.VALUES)
            {
                InsertSqlList.Add("VALUES");
                InsertSqlList.Add(_valuesStr);
            }
            else
            {
                InsertSqlList.Add(_select_stmt);
            }
        }

    }
}
