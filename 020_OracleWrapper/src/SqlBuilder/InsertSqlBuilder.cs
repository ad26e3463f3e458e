/*
 * Base builder for INSERT statements. It stores the table, an optional column list, the value
 * source and the parameter values, then assembles the text in getInsertBaseSql and binds values
 * through Common.GetInsertValuesParameters. SQL text and parameters are produced by separate
 * calls, so a caller needs both for one command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oracle.ManagedDataAccess.Client;

namespace OracleWrapper.SqlBuilder
{
    /// <summary>
    /// 通过设置选项，创建插入 Row 的SQL
    /// </summary>
    class InsertSqlBuilder
    {
        #region 字段

        public const string commandStr = "INSERT INTO";

        private Dictionary<string, object> _valuesParameters;
        private SelectValueOption _selectValueOption;
        private string _tableName = "", _columnStr = "", _select_stmt = "", _valuesStr = "";
        private string _tableSchema = "";
        private Dictionary<string, string> _parameterColNames;

        #endregion

        #region 构造方法

        public InsertSqlBuilder(string tableSchema, string tableName, SelectValueOption selectValueOption, string columnStr = "",
            string valueStr = "",
            Dictionary<string, object> valuesParameters = null, string select_stmt = "", Dictionary<string, string> parameterColNames = null)
        {
            this._tableName = tableName;
            this._selectValueOption = selectValueOption;
            this._columnStr = columnStr;
            this._select_stmt = select_stmt;
            this._valuesStr = valueStr;
            this._valuesParameters = valuesParameters;
            _tableSchema = tableSchema;
            this._parameterColNames = parameterColNames;
        }

        #endregion

        public void GetInsertValuesParameters(OracleParameterCollection parameters,Dictionary<string,string> typeDic)
        {
            // Uses the parameter-to-column map given at construction; typeDic maps column names to
            // their database type text.
            Common.GetInsertValuesParameters(_valuesParameters, parameters, _parameterColNames, typeDic);
        }

        protected string getInsertBaseSql()
        {
            List<String> sqlStrs = new List<string>();
            sqlStrs.Add(commandStr);
            sqlStrs.Add(OracleDBUtilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            // The column string is appended as given and skipped when empty.
            if (!string.IsNullOrEmpty(_columnStr))
            {
                sqlStrs.Add(this._columnStr);
            }
            // DEFAULT appends DEFAULT VALUES, WITH_PARAMERTERS appends VALUES with the stored
            // values string, and any other option appends the select statement as the row source.
            if (this._selectValueOption == SelectValueOption.DEFAULT)
            {
                sqlStrs.Add("DEFAULT VALUES");
            }
            else if (this._selectValueOption == SelectValueOption.WITH_PARAMERTERS)
            {
                sqlStrs.Add("VALUES");
                sqlStrs.Add(this._valuesStr);
            }
            else
            {
                sqlStrs.Add(this._select_stmt);
            }
            return string.Join(" ", sqlStrs);
        }
    }
}
