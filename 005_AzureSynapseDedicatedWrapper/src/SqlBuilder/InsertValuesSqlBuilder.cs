/*
 * Builds an INSERT ... VALUES statement from one column-to-value dictionary. The column list,
 * value text and parameter map each come from a separate CreateValuesSqlBuilder over the same
 * dictionary, and a null dictionary switches the statement to DEFAULT VALUES.
 */
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    internal class InsertValuesSqlBuilder : InsertSqlBuilder
    {
        public InsertValuesSqlBuilder(string tableSchema , string tableName, Dictionary<string, object> value)
            : base(tableSchema, tableName, value == null ? SelectValueOption.DEFAULT : SelectValueOption.Values,
                new CreateValuesSqlBuilder(value).GetColumnSqlWithQuote(),
                new CreateValuesSqlBuilder(value).GetValueSqlWithQuote(true), new CreateValuesSqlBuilder(value).GetValuesParameter())
        {

        }

        public string GetInsertValuesSqlBuilder()
        {
            return getInsertBaseSql();
        }
    }
}
