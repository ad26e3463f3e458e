/*
 * Shared helpers that turn .NET values into T-SQL literals, bind value dictionaries as SqlClient
 * parameters, and pick the SQL column type for a DataColumn. The insert, update and alter-column
 * builders all call into these, so a change here alters the text or bindings of every statement
 * they produce.
 */
using System;
using ForguncyCoreUtilities;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using GrapeCity.Forguncy.DataBaseApi;

namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    public static class Common
    {
        /// <summary>
        /// Length in characters used for nvarchar when a string column has no positive MaxLength or
        /// its type is unmapped.
        /// </summary>
        public const int DefaultMaxColumnLength = 500;

        public static string GetInsertFormatValue(object value)
        {
            string quote = "'";
            if (value == null)
                return "null";
            // Numeric types are written unquoted, as their ToString text.
            if (value.GetType().IsNumber())
            {
                return value.ToString();
            }
            switch (value.GetType().ToString())
            {
                case "System.String":
                    // Single quotes are doubled, and the N prefix keeps the literal Unicode.
                    return $"N{quote}{value.ToString().Replace("'", "''")}{quote}";
                case "System.DateTime":
                    // Only the date part is kept; the time of day is dropped.
                    return $"{quote}{((DateTime)value):yyyy-MM-dd}{quote}";
                case "System.TimeSpan":
                    // hh is the hours part only, so whole days are dropped; a span of 1 day 2
                    // hours 3 minutes gives '02:03:00'.
                    return $"{quote}{((TimeSpan)value):hh\\:mm\\:ss}{quote}";
                case "System.Boolean":
                    if (Object.Equals(value, true)) return "1";
                    else if (Object.Equals(value, false)) return "0";
                    else return "null";
                case "System.DBNull":
                    return "null";
                default:
                    return value.ToString();
            }
        }

        public static void GetInsertValuesParameters(
            Dictionary<string, object> valuesParameters,
            SqlParameterCollection parameters)
        {
            foreach (var KeyValue in valuesParameters)
            {
                // A null value is bound as DBNull.Value so that it reaches the server as SQL NULL.
                if (KeyValue.Value == null)
                {
                    parameters.AddWithValue(KeyValue.Key, DBNull.Value);
                }
                else if (KeyValue.Value is sbyte sbyteValue)
                {
                    // An sbyte is widened to int before binding.
                    parameters.AddWithValue(KeyValue.Key, (int)sbyteValue);
                }
                else
                {
                    parameters.AddWithValue(KeyValue.Key, KeyValue.Value);
                }
            }
        }
        public static string GetTypeName(DataColumn column, FgcCreateTableOptions? options = null)
        {
            // An explicit DB type on the column takes precedence over every mapping below.
            var columnDBType = column.GetColumnDBType();
            if (string.IsNullOrEmpty(columnDBType) == false)
                return columnDBType;

            if (column.DataType.IsInteger())
            {
                // Integers become bigint unless CreateForEFCore is set; then only long stays
                // bigint and the other integer types become int.
                if (!DbCommonHelper.CreateForEFCore) return "bigint";
                return column.DataType == typeof(long) ? "bigint" : "int";
            }

            else if (column.DataType.IsDecimal())
                return "float";

            switch (column.DataType.Name.ToLower())
            {
                case "string":
                    // A MaxLength of zero or less, such as the DataColumn default of -1, gives
                    // nvarchar(500). Positive lengths fall through to the length check below.
                    if (column.MaxLength <= 0)
                        return "nvarchar(" + DefaultMaxColumnLength + ")";
                    break;
                case "timespan":
                    return "time";
                case "datetime":
                    return "datetime";
                case "boolean":
                    return "bit";
                case "bool":
                    return "bit";
                case "byte[]":
                    return "varbinary(max)";
                default:
                    return "nvarchar(" + DefaultMaxColumnLength + ")";
            }

            // A length above options.AutoFixLength (4000 from GetCreateTableSql) becomes
            // nvarchar(max). Without options a length up to 4000 is used as is, and a
            // longer one, e.g. 6000, also gives nvarchar(max).
            if ((options != null && column.MaxLength > options.AutoFixLength) || column.MaxLength > 4000)
            {
                return "nvarchar(max)";
            }
            return "nvarchar(" + column.MaxLength + ")";
        }
    }
}
