/*
 * Builds one UPDATE statement from the SET text and optional WHERE condition stored by the
 * constructor. Parameter values for the SET text are kept beside it and copied into an Npgsql
 * parameter collection by GetInsertValuesParameters, which must be called on the same command.
 */
using Npgsql;
using System.Collections.Generic;
using System.Linq;

namespace PostgreSql
{
    class UpdateSqlBuilder
    {
        public const string commandStr = "UPDATE";

        #region 私有变量
        private string _tableName = "";
        private string _columnValueStr = "";
        private string _expressionStr = "";
        /// <summary>
        /// Parameter values keyed by parameter name. _parameterColNames links each parameter to its
        /// column so Common can match types from typeDic.
        /// </summary>
        private Dictionary<string, object> _valuesParameters;
        private string _tableSchema = "";
        private Dictionary<string, string> _parameterColNames;
        #endregion
        public UpdateSqlBuilder(string tableSchema, string tableName, string columnValueStr, string expressionStr = "", Dictionary<string, object> valuesParameters = null, Dictionary<string, string> parameterColNames = null)
        {
            _tableName = tableName;
            _columnValueStr = columnValueStr;
            _expressionStr = expressionStr;
            _valuesParameters = valuesParameters;
            _tableSchema = tableSchema;
            _parameterColNames = parameterColNames;
        }

        /// <summary>
        /// 获取响应的参数类型集合
        /// key为参数名
        /// value为参数类型
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="typeDic"></param>
        public void GetInsertValuesParameters(NpgsqlParameterCollection parameters, Dictionary<string, string> typeDic)
        {
            // Same delegation as the insert builder. typeDic maps names to types and supplies the
            // types for the parameters added to the collection.
            Common.GetInsertValuesParameters(_valuesParameters,parameters, _parameterColNames, typeDic);
        }

        public string GetUpdateSql()
        {
            List<string> sqlItemList = new List<string>();

            sqlItemList.Add(commandStr);
            sqlItemList.Add(NpgsqlDButilities.Instance.GetWrapperFullName(_tableName, _tableSchema));
            sqlItemList.Add("SET");
            sqlItemList.Add(_columnValueStr);
            // A null or empty condition omits WHERE and updates every row. Example: SET text "a =
            // @p0" and condition "id = 1" give UPDATE <wrapped table> SET a = @p0 WHERE id = 1;
            if (!string.IsNullOrEmpty(_expressionStr))
            {
                sqlItemList.Add("WHERE");
                sqlItemList.Add(_expressionStr);
            }

            return string.Join(" ", sqlItemList) + ";";
        }
    }
}
