/*
 * Shared helpers that turn .NET values and DataColumn metadata into SQL Server text.
 * GetInsertFormatValue renders a value as an inline T-SQL literal for DEFAULT clauses and literal
 * value lists, GetInsertValuesParameters copies a name-to-value dictionary into an
 * SqlParameterCollection instead, and GetTypeName picks a column type, preferring an explicit type
 * from GetColumnDBType over inference.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace SqlServerWrapper.SqlBuilder
{
    public class Common
    {
        public static string GetInsertFormatValue(object value)
        {
            string stringQuote = "'";
            // null maps to the bare keyword null, before any GetType call.
            if(value == null)
            {
                return "null";
            }

            // Numeric types are emitted unquoted through ToString.
            if(TypeUtilities.IsNumber(value.GetType()))
            {
                return value.ToString();
            }

            switch(value.GetType().ToString())
            {
                case "System.String":
                    {
                        // Strings get an N prefix for Unicode and doubled single quotes: it's
                        // becomes N'it''s'.
                        return "N" + stringQuote + value.ToString().Replace("'", "''") + stringQuote;
                    }
                case "System.DateTime":
                    {
                        DateTime dt = (DateTime)value;
                        // Only the date part is written, in year-month-day form; any time of day
                        // is dropped.
                        return stringQuote + dt.ToString("yyyy-MM-dd") + stringQuote;
                    }
                case "System.TimeSpan":
                    {
                        TimeSpan timeSpan = (TimeSpan)value;
                        // Writes hours, minutes and seconds with escaped colons; the day component
                        // and fractions of a second are not written.
                        return stringQuote + timeSpan.ToString("hh\\:mm\\:ss") + stringQuote;
                    }
                case "System.Boolean":
                    {
                        // Booleans become the bit literals 1 or 0.
                        if (Equals(value, true))
                        {
                            return "1";
                        }
                        else if (Equals(value, false))
                        {
                            return "0";
                        }
                        else
                        {
                            return "null";
                        }
                    }
                case "System.DBNull":
                    {
                        return "null";
                    }
                // Any other type falls back to unquoted ToString.
                default:
                    {
                        return value.ToString();
                    }

            }       
            
            
        }

        public static void GetInsertValuesParameters(Dictionary<string,object> valuesParameters,SqlParameterCollection parameters)
        {
            foreach (var valuesParameter in valuesParameters)
            {
                // null becomes DBNull.Value so the parameter is sent as SQL NULL.
                if (valuesParameter.Value == null)
                {
                    parameters.AddWithValue(valuesParameter.Key, DBNull.Value);
                    continue;
                }

                // sbyte is widened to int because SqlClient has no SQL type mapping for sbyte.
                if (valuesParameter.Value is sbyte sbyteValue)
                {
                    parameters.AddWithValue(valuesParameter.Key, (int)sbyteValue);
                }
                else
                {
                    parameters.AddWithValue(valuesParameter.Key, valuesParameter.Value);
                }
            }

        }

        /// <summary>
        /// nvarchar length used when a string column has no positive MaxLength and for unmapped
        /// types.
        /// </summary>
        public const int DefaultMaxColumnLength = 500;

        public static string GetTypeName(DataColumn column, FgcCreateTableOptions options = null)
        {
            // An explicit database type attached to the column wins over every inferred mapping.
            string typeName = column.GetColumnDBType();
            if (!string.IsNullOrEmpty(typeName))
            {
                return typeName;   
            }
            // A column named FGC_Rowversion maps to rowversion whatever its .NET type.
            if(column.ColumnName == "FGC_Rowversion")
            {
                return "rowversion";
            }            
            else if (TypeUtilities.IsInteger(column.DataType))
            {
                // With CreateForEFCore set, Int64 stays bigint and other integer types become int;
                // otherwise every integer type is bigint.
                if (DbCommonHelper.CreateForEFCore)
                {
                    if (column.DataType == typeof(Int64))
                    {
                        //大于19位的数会出问题，所以这个就先用bigint吧。
                        return "bigint";
                    }
                    return "int";
                }

                return "bigint";
            }
            else if (TypeUtilities.IsDecimal(column.DataType))
            {
                return "float";
            }

            switch (column.DataType.Name.ToLower())
            {
                case "string":
                    {
                        // DataColumn.MaxLength is -1 when unset, so -1 or 0 gives nvarchar(500).
                        if(column.MaxLength <= 0)
                        {
                            return "nvarchar("+ DefaultMaxColumnLength.ToString() + ")";
                        }

                        // With options, a length above AutoFixLength switches to nvarchar(max);
                        // e.g. AutoFixLength 4000 with MaxLength 5000 gives nvarchar(max), while
                        // MaxLength 200 gives nvarchar(200).
                        if(options != null && column.MaxLength > options.AutoFixLength)
                        {
                            return "nvarchar(max)";
                        }
                        else
                        {
                            return "nvarchar(" + column.MaxLength.ToString() + ")";
                        }
                    }
                case "timespan":
                    return "time";
                case "datetime":
                    return "datetime";
                case "boolean":
                    return "bit";
                case "bool":
                    return "bit";
                // typeof(byte[]).Name is Byte[], lowercased here to byte[].
                case "byte[]":
                    return "timestamp";
                default:
                    return "nvarchar("+ DefaultMaxColumnLength.ToString() + ")";
            }
        }

    }
}
