/*
 * Shared helpers for Tibero SQL generation and OleDb parameter setup. They turn column settings
 * into SQL fragments (unique and primary key constraints with generated names, DEFAULT and NULL
 * clauses) and format literal values. They also map .NET column types to Tibero type names and
 * Tibero type names to OleDbType. Finally, they rebuild a command's parameter collection so that
 * value parameters come first. The SQL builders in this namespace call these pieces and join the
 * results into full statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using GrapeCity.Forguncy.DataBaseApi;
using ForguncyCoreUtilities;
using System.Data;
using GrapeCity.Forguncy.Log;

namespace TiberoDbWrapper
{
    public class Common
    {
        /// <summary>
        /// Length used for NVARCHAR columns whose MaxLength is not positive, or whose type falls to
        /// the default branch of GetTypeName.
        /// </summary>
        public const int DefaultMaxColumnLength = 500;

        public static string GetUniqueDefineSql(string columnName)
        {
            // "U_" plus the first 26 of the Guid's 32 hex digits gives a 28-character name that
            // differs on each call.
            String constraintName = "U_" + Guid.NewGuid().ToString("N").Substring(0, 26);
            return $"CONSTRAINT {TiberoDButilities.Instance.GetObjectNameWithSeparator(constraintName)} UNIQUE ({TiberoDButilities.Instance.GetObjectNameWithSeparator(columnName)})";
        }

        public static string GetDefaultValueDefineSql(object? defaultValue)
        {
            string defaultValStr;
            // Null, and any value whose ToString is empty, both become DEFAULT NULL; otherwise the
            // value is formatted as a literal, so the string it's becomes DEFAULT 'it''s'.
            if (defaultValue == null || string.IsNullOrEmpty(defaultValue.ToString()))
            {
                defaultValStr = "NULL";
            }
            else
            {
                defaultValStr = GetInsertFormatValue(defaultValue);
            }

            return $"DEFAULT {defaultValStr}";
        }

        public static string GetRequireDefineSql(bool require)
        {
            // false gives "NULL" and true gives "NOT NULL"; the result serves as the nullability
            // clause in column definitions and MODIFY statements.
            if (!require)
            {
                return "NULL";
            }

            return "NOT NULL";
        }

        public static string GetPrimaryKeyDefineSql(IEnumerable<string> pkList)
        {
            // Uses the same naming scheme as unique constraints but with a "P_" prefix; each key
            // column is wrapped with the separator and the list is comma-joined.
            string constraintName = "P_" + Guid.NewGuid().ToString("N").Substring(0, 26);
            IEnumerable<string> pkListNew = pkList.Select(pk => TiberoDButilities.Instance.GetObjectNameWithSeparator(pk));
            return $"CONSTRAINT {TiberoDButilities.Instance.GetObjectNameWithSeparator(constraintName)} PRIMARY KEY ({string.Join(",", pkListNew)})";
        }

        /// <summary>
        /// 列格式化
        /// </summary>
        public static string GetInsertFormatValue(object? value)
        {
            const string strFormat = "'";
            if (value == null) return "null";
            // Numeric types are written unquoted through ToString before the type-name switch is
            // reached.
            if (TypeUtilities.IsNumber(value.GetType())) return value.ToString()!;
            switch (value.GetType().ToString())
            {
                case "System.String":
                    // Single quotes inside the text are doubled, so a'b becomes 'a''b'.
                    return $"{strFormat}{value.ToString()!.Replace("'", "''")}{strFormat}";
                case "System.DateTime":
                    // Only the date part is written; the time of day is dropped.
                    return $"{strFormat}{((DateTime)value):yyyy-MM-dd}{strFormat}";
                case "System.TimeSpan":
                    // The hh format gives only the hours component, so any days in the TimeSpan
                    // are not included.
                    return $"{strFormat}{((TimeSpan)value):hh\\:mm\\:ss}{strFormat}";
                case "System.Boolean":
                    // Booleans become 1 or 0, matching the NUMBER column type that GetTypeName
                    // picks for booleans.
                    if (Equals(value, true))
                    {
                        return "1";
                    }

                    if (Equals(value, false))
                    {
                        return "0";
                    }
                    return "null";
                case "System.DBNull":
                    return "null";
                default:
                    return value.ToString()!;
            }
        }

        public static string GetTypeName(DataColumn column, FgcCreateTableOptions? options = null)
        {
            // A type set explicitly on the column wins over every rule below.
            string type = DataColumnExtension.GetColumnDBType(column);
            if (!string.IsNullOrEmpty(type))
            {
                return type;
            }

            // A column with exactly this name maps to TIMESTAMP before its data type is looked at.
            if (column.ColumnName == "FGC_Rowversion")
            {
                return "TIMESTAMP";
            }

            if (ForguncyCoreUtilities.TypeUtilities.IsInteger(column.DataType))
            {
                return "NUMBER"; // 一般Tibero中，表示整数的类型为number;
            }

            if (ForguncyCoreUtilities.TypeUtilities.IsDecimal(column.DataType))
            {
                return "NUMBER"; // tibero中浮点数类型就两种，分别是float和number;浮点精度不够原生支持number;
            }

            switch (column.DataType.Name.ToLower())
            {
                case "string":
                    // Strings with no positive MaxLength get the default length; otherwise break
                    // leads to the clamp below.
                    if (column.MaxLength <= 0)
                    {
                        return "NVARCHAR(" + DefaultMaxColumnLength.ToString() + ")";
                    }

                    break;
                case "timespan":
                    return "TIME"; // tibero中有TIME表示时间
                case "datetime":
                    return "DATE"; // tibero中有DATE表示时间
                case "boolean":
                    return "NUMBER";
                case "bool":
                    return "NUMBER";
                case "byte[]":
                    return "BLOB"; // tibero中有blob表示特殊的类型
                default:
                    return "NVARCHAR(" + DefaultMaxColumnLength.ToString() + ")";
            }

            // Lengths above 65532 are clamped and written back to the DataColumn itself, so the
            // column is changed as a side effect; for example, 100000 becomes NVARCHAR(65532).
            if (column.MaxLength > 65532)
            {
                column.MaxLength = 65532;
            }

            return "NVARCHAR(" + column.MaxLength.ToString() + ")";
        }

        /// <summary>
        /// Turns each dictionary entry into an OleDbParameter named by its key, with an OleDbType
        /// chosen from the value's runtime type, and places these ahead of the parameters already
        /// in the collection.
        /// </summary>
        public static void GetInsertValuesParameters(Dictionary<string, object?> valuesParameters, OleDbParameterCollection parameters)
        {
            // ValuesSqlWithQuote 部分指定了类型为文本 OleDbTypeCode.String，插入数字时可能会触发 Tibero 的错误 “00324 - 01722:ORA-01722: 无效的数字”
            // 因此这里替换为使用数值参数值插入
            var valueParameters = new List<OleDbParameter>();
            foreach (var p in valuesParameters)
            {
                // A null value is sent as DBNull.Value with no explicit type.
                if (p.Value == null)
                {
                    valueParameters.Add(new OleDbParameter(p.Key,DBNull.Value));
                    continue;
                }
                OleDbParameter valueParameter = new OleDbParameter(p.Key,p.Value);
                if (TypeUtilities.IsDateTime(p.Value.GetType()))
                {
                    valueParameter.OleDbType = OleDbType.DBTimeStamp;
                }
                else if (p.Value is TimeSpan)
                {
                    valueParameter.OleDbType = OleDbType.DBTime;
                }
                else if (p.Value is Boolean)
                {
                    // Booleans are sent as Numeric, carrying the text "1" or "0" produced by
                    // GetInsertFormatValue.
                    valueParameter.OleDbType = OleDbType.Numeric;
                    valueParameter.Value = GetInsertFormatValue(valueParameter.Value);
                }
                else if (TypeUtilities.IsNumber(p.Value.GetType()))
                {
                    valueParameter.OleDbType = OleDbType.Numeric;
                }
                valueParameters.Add(valueParameter);
            }
            // OleDb binds parameters by position, so the value parameters go before the existing
            // ones; the collection is cleared and refilled with the combined array in that order.
            var all_parameters = valueParameters.Concat(parameters.OfType<OleDbParameter>()).ToArray();
            parameters.Clear();
            parameters.AddRange(all_parameters);
        }

        public static OleDbType GetTiberoSupportDataTypeStr(string dataType)
        {
            // Only the part before any parenthesis is compared, case-insensitively, so
            // "nvarchar(50)" maps to VarWChar and "NUMBER(28,5)" maps to Numeric.
            switch (dataType.Split('(')[0].ToUpperInvariant())
            {
                case "NUMBER":
                case "NUMERIC":
                    return OleDbType.Numeric;
                case "CHAR":
                    return OleDbType.Char;
                case "VARCHAR":
                    return OleDbType.VarChar;
                case "DBTIME": // tibero的timespan
                case "TIME":
                    return OleDbType.DBTime;
                case "DATE":
                case "DBTIMESTAMP":
                case "TIMESTAMP":
                case "DATETIME":
                    return OleDbType.DBTimeStamp;
                // for unicode
                case "NCHAR":
                case "WCHAR":
                    return OleDbType.WChar;
                case "NVARCHAR":
                case "VARWCHAR":
                    return OleDbType.VarWChar;
                default:
                    //已知类型不被tibero直连支持，但是DatabaseConfigForm可以使用的类型包括 Char, VarChar, NChar, NVarChar, TEXT, NTEXT, Binary, Varbinary, NUMERIC(28,5), DATE, DATETIME, DateTime, DateTimeOffset, DATETIME2(7), TIME(7)
                    Logger.Warning($"GetTiberoSupportDataTypeStr default from {dataType} to Varchar");
                    // Any unrecognized name logs a warning and falls back to VarChar.
                    return OleDbType.VarChar;
            }
        }
    }
}
