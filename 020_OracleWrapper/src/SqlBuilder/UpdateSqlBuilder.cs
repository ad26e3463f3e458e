/*
 * Builds an UPDATE statement for a schema-qualified table from prepared SET text and an optional
 * WHERE condition. Parameter values are bound separately through Common.GetInsertValuesParameters.
 */
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System.Linq;

namespace OracleWrapper.SqlBuilder
{
    /// <summary>
    /// 更新 SQL Builder（改动 行数据 的 SQL）
    /// </summary>
    class UpdateSqlBuilder
    {
        #region 字段

        public const string commandStr = "UPDATE";

        private Dictionary<string, object> _valuesParameters;
        private string _tableName = "", _columnValueStr = "", _expressionStr = "";
        private string _tableSchema = "";

        #endregion 字段

        #region 构造方法

        public UpdateSqlBuilder(string tableSchema, string tableName, string columnValueStr, string expressionStr = "",
            Dictionary<string, object> valuesParameters = null)
        {
            this._tableName = tableName;
            this._columnValueStr = columnValueStr;
            this._expressionStr = expressionStr;
            this._valuesParameters = valuesParameters;
            _tableSchema = tableSchema;
        }

        #endregion 构造方法

        public void GetInsertValuesParameters(OracleParameterCollection parameters, Dictionary<string, string> parameterColNames, Dictionary<string, string> typeDic)
        {
            // Unlike InsertSqlBuilder, the parameter-to-column map is passed per call rather than
            // stored; if it is supplied, it must cover every parameter key.
            Common.GetInsertValuesParameters(_valuesParameters, parameters, parameterColNames, typeDic);
        }

        public string GetUpdateSql()
        {
            List<string> sqlStrs = new List<string>();
            sqlStrs.Add(commandStr);
            sqlStrs.Add(OracleDBUtilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            sqlStrs.Add("SET");
            // The SET text is appended verbatim, so it must already hold the column assignments.
            sqlStrs.Add(_columnValueStr);
            // Without an expression, the statement has no WHERE and updates every row.
            if (!string.IsNullOrEmpty(_expressionStr))
            {
                sqlStrs.Add("WHERE");
                sqlStrs.Add(_expressionStr);
            }
            return string.Join(" ", sqlStrs);
        }
    }
}
