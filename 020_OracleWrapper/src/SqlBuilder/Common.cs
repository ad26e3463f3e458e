/*
 * Shared static helpers for the Oracle SQL builders. They turn CLR values into SQL literals, map
 * DataColumn types to Oracle column types, render NULL, DEFAULT and UNIQUE clauses, and bind value
 * dictionaries as OracleParameters. GetDefaultConstraint relies on GetInsertFormatValue, and
 * parameter binding reuses it to turn booleans into 1 or 0. Apart from the constants, no state is
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;
using ForguncyCoreUtilities;
using Oracle.ManagedDataAccess.Client;
using GrapeCity.Forguncy.Log;

namespace OracleWrapper.SqlBuilder
{
    class Common
    {
        /// <summary>
        /// Length used for NVARCHAR2 when a string column has no positive MaxLength, and for any
        /// type the mapping does not name.
        /// </summary>
        public const int DefaultMaxColumnLength = 500;
        public static readonly string _primaryKeyConstraintBaseName = "FGC_PK";
        public static readonly string _uniqueConstraintBaseName = "FGC_UK";
        public static readonly string InsertValueQuote = "'";
        /// <summary>
        /// Doubled quote used when the generated SQL will itself sit inside a quoted string, as in
        /// an execute immediate block; literals then open and close with two quote characters.
        /// </summary>
        public static readonly string InsertValueQuoteWithEscape = "''";

        public static string GetInsertFormatValue(object value, string valueQuote = null)

        {
            string quote = string.IsNullOrEmpty(valueQuote) ? InsertValueQuote : valueQuote;

            // A null or empty valueQuote falls back to a single quote; a null value becomes the
            // bare keyword null.
            if (value == null)
                return "null";
            // Numeric types are written without quotes, via ToString.
            if (TypeUtilities.IsNumber(value.GetType()))
                return value.ToString();
            switch (value.GetType().ToString())
            {
                case "System.String":
                    // Embedded single quotes are doubled relative to the chosen quote: with the
                    // default, O'Neil becomes 'O''Neil'; with the doubled quote it becomes
                    // ''O''''Neil''.
                    return $"{quote}{value.ToString().Replace("'", quote + quote)}{quote}";
                case "System.DateTime":
                    // The time of day is dropped; only year, month and day are written and parsed
                    // back by TO_DATE.
                    return $"TO_DATE({quote}{((DateTime)value):yyyy-MM-dd}{quote}, {quote}yyyy-mm-dd{quote})";
                case "System.TimeSpan":
                    // Writes the hours, minutes and seconds components, e.g. 1:02:03 gives
                    // INTERVAL '01:02:03' HOUR TO SECOND.
                    return $"INTERVAL {quote}{((TimeSpan)value):hh\\:mm\\:ss}{quote} HOUR TO SECOND";
                case "System.Boolean":
                    // Booleans become 1 and 0, matching the number(1,0) column type chosen by
                    // GetTypeName.
                    if (object.Equals(value, true))
                        return "1";
                    else if (object.Equals(value, false))
                        return "0";
                    else
                        return "null";
                case "System.DBNull":
                    return "null";
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// 设置 Column 类型
        /// </summary>
        public static string GetTypeName(DataColumn column, FgcCreateTableOptions options = null)
        {
            //如果DataColumn设置了ColumnDBType，则直接返回
            string columnDBType = column.GetColumnDBType();
            // An explicit database type stored on the column wins over any mapping from the CLR
            // type.
            if (!string.IsNullOrEmpty(columnDBType))
                return columnDBType;

            // The integer and decimal checks run before the name switch, so every integer CLR type
            // gets Number(*,0) and every decimal type gets Number(38,10).
            if (TypeUtilities.IsInteger(column.DataType))
                return "Number(*,0)";
            if (TypeUtilities.IsDecimal(column.DataType))
                return "Number(38,10)";
            switch (column.DataType.Name.ToLower())
            {
                case "string":
                    if (column.MaxLength <= 0)//设置了-1后，Oracle Wrapper这边MaxLength会变为0
                        return $"NVARCHAR2({DefaultMaxColumnLength})";
                    // Options only matter for strings: a MaxLength above AutoFixLength switches to
                    // clob. Example: with AutoFixLength 2000, MaxLength 4000 gives clob and
                    // MaxLength 100 gives NVARCHAR2(100).
                    if (options != null && column.MaxLength > options.AutoFixLength)
                        return "clob";
                    return $"NVARCHAR2({column.MaxLength})";
                case "timespan":
                    return "interval day to second";
                case "datetime":
                    return "date";
                case "boolean":
                case "bool":
                    return "number(1,0)";
                // DataType.Name for a byte array is Byte[], which lowercases to this label.
                case "byte[]":
                    return "blob";
                default:
                    return $"NVARCHAR2({DefaultMaxColumnLength})";
            }
        }

        public static string GetRequireConstraint(bool required)
        {
            if (required)
                return "NOT NULL";
            else
                return "NULL";
        }

        public static string GetDefaultConstraint(object defaultValue, string quote = null)
        {
            string valueStr = "NULL";
            // Values that IsEmpty reports as empty give DEFAULT NULL; others are formatted as
            // insert literals with the given quote, e.g. 5 gives DEFAULT 5 and abc gives DEFAULT
            // 'abc'.
            if (!defaultValue.IsEmpty())
                valueStr = GetInsertFormatValue(defaultValue, quote);
            return $"DEFAULT {valueStr}";
        }

        public static string GetUniqueConstraint(string tableName, string columnName)
        {
            // Each call creates a new name from UK_ plus the first 20 hex digits of a GUID, 23
            // characters in all, delimited like the column name.
            string ukName = OracleDBUtilities.Instance.GetObjectNameWithSeparator("UK_" + Guid.NewGuid().ToString("N").Substring(0, 20));
            string columnNameStr = OracleDBUtilities.Instance.GetObjectNameWithSeparator(columnName);
            return $"CONSTRAINT {ukName} UNIQUE ({columnNameStr})";
        }

        public static void GetInsertValuesParameters(Dictionary<string, object> valuesParameters, OracleParameterCollection parameters, Dictionary<string, string> parameterColNames, Dictionary<string, string> typeDic)
        {
            // Binds each dictionary entry as a parameter named by its key. TimeSpan values go in
            // as IntervalDS, sbyte and bool values become ints, and the rest are added as given
            // unless the target column type is a day-to-second interval.
            foreach (var item in valuesParameters)
            {
                if (item.Value is TimeSpan)//增加对Lab3464的支持 -- 特别处理TimeSpan
                {
                    OracleParameter oracleParameter = new OracleParameter(item.Key, item.Value);
                    oracleParameter.OracleDbType = OracleDbType.IntervalDS;
                    parameters.Add(oracleParameter);
                    continue;
                }
                // sbyte values are widened to int before binding.
                if (item.Value is sbyte)
                {
                    sbyte boolValue = (sbyte)item.Value;
                    parameters.Add(item.Key, (int)boolValue);
                }
                else if (item.Value is bool)
                {
                    bool boolValue = (bool)item.Value;
                    // The bool becomes 1 or 0 through GetInsertFormatValue and is parsed back to
                    // an int.
                    parameters.Add(item.Key, int.Parse(GetInsertFormatValue(boolValue)));
                }
                else
                {
                    var value = item.Value;
                    if (item.Value == null)
                        value = DBNull.Value;
                    // If parameterColNames is supplied, it must contain every parameter key,
                    // because the dictionary indexer throws on a missing key; a null map skips the
                    // column-type lookup.
                    string columnName = parameterColNames?[item.Key];
                    string dataType = null;
                    if (!string.IsNullOrEmpty(columnName) && typeDic != null && typeDic.ContainsKey(columnName))
                    {
                        dataType = typeDic[columnName];
                    }
                    // Matches case-sensitively on the type text, e.g. INTERVAL DAY(2) TO
                    // SECOND(6). A value whose string form parses as a TimeSpan is bound as
                    // IntervalDS; if parsing fails, the entry falls through to the plain Add
                    // below.
                    if (dataType != null && dataType.Contains("INTERVAL DAY") && dataType.Contains(" TO SECOND"))
                    {
                        if (TimeSpan.TryParse(value?.ToString(), out TimeSpan timeSpan))
                        {
                            OracleParameter oracleParameter = new OracleParameter(item.Key, timeSpan);
                            oracleParameter.OracleDbType = OracleDbType.IntervalDS;
                            parameters.Add(oracleParameter);
                            continue;
                        }
                    }
                    parameters.Add(item.Key, item.Value);
                }
            }
        }

        public static OracleDbType GetOracleSupportDataTypeStr(string dataType)
        {
            // Lowercases the type and strips a leading pl/sql prefix, so PL/SQL BOOLEAN resolves
            // to Boolean.
            string result = dataType.ToLowerInvariant();
            if (result.StartsWith("pl/sql "))
                result = result.Substring("pl/sql ".Length);
            switch (result)
            {
                case "bfile": return OracleDbType.BFile;//101  -- System.Byte[] -- byte[]
                case "blob": return OracleDbType.Blob;//102  -- System.Byte[] -- byte[]
                case "char": return OracleDbType.Char;// 104  -- System.String -- String
                case "clob": return OracleDbType.Clob;// 105  -- System.String -- String
                case "ref cursor": return OracleDbType.RefCursor;// 121  -- Oracle.ManagedDataAccess.Client.OracleRefCursor -- OracleRefCursor
                case "varchar2": return OracleDbType.Varchar2;// 126  -- System.String -- String
                // Every number maps to Decimal, whatever its precision or scale.
                case "number": return OracleDbType.Decimal;// 107  -- System.Decimal -- Decimal
                case "date": return OracleDbType.Date;// 106  -- System.DateTime -- DateTime
                //'拡張Oracleデータ型
                case "longraw": return OracleDbType.LongRaw;// 110  -- System.Byte[] -- byte[]
                case "long": return OracleDbType.Long;// 109  -- System.String -- String
                case "nchar": return OracleDbType.NChar;// 117  -- System.String -- String
                case "nclob": return OracleDbType.NClob;// 116  -- System.String -- String
                case "nvarchar2": return OracleDbType.NVarchar2;// 119  -- System.String -- String
                case "raw": return OracleDbType.Raw;// 120  -- System.Byte[] -- byte[]
                case "timestamp": return OracleDbType.TimeStamp;// 123  -- System.DateTime -- DateTime
                case "boolean": return OracleDbType.Boolean;// 134  -- System.Boolean -- Boolean
                default:
                    // Unrecognised type names are logged as a warning and treated as Varchar2
                    // rather than throwing.
                    Logger.Warning($"GetOracleSupportDataTypeStr default from {result} to Varchar2");
                    return OracleDbType.Varchar2;
            }
        }
    }
}
