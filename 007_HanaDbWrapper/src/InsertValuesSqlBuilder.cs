/*
 * Builds an INSERT from a value dictionary. The constructor asks a fresh CreateValuesSqlBuilder,
 * one per call, for the quoted column list, the VALUES text, the parameter values and the
 * parameter column names. It hands these to InsertSqlBuilder, whose assembled statement
 * GetInsertValuesSqlBuilder returns.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using GrapeCity.Forguncy.DataBaseApi;
using Sap.Data.Hana;
using DBNull = System.DBNull;

namespace HanaDbWrapper
{
    internal class InsertValuesSqlBuilder : InsertSqlBuilder
    {
        public InsertValuesSqlBuilder(string tableSchema, string tableName, Dictionary<string, Object> value) : base(tableSchema, tableName,
            new CreateValuesSqlBuilder(value).GetColumnSqlWithQuote(), new CreateValuesSqlBuilder(value).GetValueSqlWithQuote(true),
             new CreateValuesSqlBuilder(value).GetValuesParameter(), new CreateValuesSqlBuilder(value).GetParameterColNames())
        {

        }

        public string GetInsertValuesSqlBuilder()
        {
            return GetInsertBaseSql();
        }
    }
}
