/*
 * Builds an INSERT for a single row whose column list, value text and parameters all come from a
 * CreateValuesSqlBuilder.
 */
using System.Collections.Generic;

namespace PostgreSql
{
    class InsertValuesSqlBuilder : InsertSqlBuilder
    {
        /// <summary>
        /// A null value dictionary selects DEFAULT VALUES; otherwise VALUES is used. The column
        /// text, quoted value text, parameter values and parameter-to-column names are all taken
        /// from sqlBuilder.
        /// </summary>
        public InsertValuesSqlBuilder(string tableSchema, string tableName, Dictionary<string, object> value, CreateValuesSqlBuilder sqlBuilder)
            : base(tableSchema,tableName, value == null ? SelectValueOption.DEFAULT : SelectValueOption.VALUES, sqlBuilder.GetColumnSqlWithQuote(), sqlBuilder.GetValueSqlWithQuote(true),sqlBuilder.GetValuesParameter(),"", sqlBuilder.GetParameterColNames())
        { 
        }

        public string GetInsertValuesSqlBuilder()
        {
            return getInsertBaseSql();
        }
    }
}
