/*
 * Builds an INSERT whose column text, values text, parameters and parameter-to-column map all come
 * from a CreateValuesSqlBuilder.
 */
using System.Collections.Generic;

namespace OracleWrapper.SqlBuilder
{
    /// <summary>
    /// 插入指定 value 的 SQL Builder
    /// </summary>
    class InsertValuesSqlBuilder : InsertSqlBuilder
    {
        /// <summary>
        /// A null value dictionary selects DEFAULT; otherwise the values text and parameters come
        /// from sqlBuilder, not from this dictionary.
        /// </summary>
        public InsertValuesSqlBuilder(string tableSchema, string tableName, Dictionary<string, object> value, CreateValuesSqlBuilder sqlBuilder) : base(tableSchema, tableName, value == null ? SelectValueOption.DEFAULT : SelectValueOption.WITH_PARAMERTERS,
        sqlBuilder.GetColumnSqlWithQuote(), sqlBuilder.GetValueSqlWithQuote(true), sqlBuilder.GetValuesParameter(), parameterColNames: sqlBuilder.GetParameterColNames())
        {
        }

        public string GetInsertValuesSqlBuilder()
        {
            return getInsertBaseSql();
        }
    }
}
