/*
 * Builds an INSERT for one row from a column-to-value dictionary, using DEFAULT VALUES when the
 * dictionary is null.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace SqlServerWrapper.SqlBuilder
{       
    internal class InsertValuesSqlBuilder:InsertSqlBuilder
    {
        public InsertValuesSqlBuilder(string tableSchema,string tableName, Dictionary<string, object> value) 
            :base(tableSchema, tableName, 
                  value == null ? SelectValueOption.DEFAULT : SelectValueOption.VALUES,
                  new CreateValuesSqlBuilder(value).GetColumnSqlWithQuote(),
                  new CreateValuesSqlBuilder(value).GetValueSqlWithQuote(),
                  new CreateValuesSqlBuilder(value).GetValuesParameter())
        { 

        }

        public string GetInsertValuesSqlBuilder()
        {
            return getInsertBaseSql();
        }
    }
}
