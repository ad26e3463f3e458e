/*
 * Static helpers that turn .NET values and DataTable columns into PostgreSQL text.
 * GetInsertFormatValue renders a value as an inline SQL literal, GetTypeName picks a column type
 * for CREATE TABLE, and GetUniqueConstraint builds a UNIQUE clause around a name delimited by
 * NpgsqlDButilities. GetInsertValuesParameters takes the parameterized route instead. It turns a
 * name-to-value map into NpgsqlParameters whose type comes from each column's declared type, after
 * _dataTypeFilterRegex strips a one-digit precision. GetNpgsqlSupportDataTypeStr and GetParValue
 * both key on a PostgreSQL type name: the first gives the NpgsqlDbType, and the second converts a
 * stored-procedure argument to a matching .NET value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.ServerApi;
using ForguncyCoreUtilities;
using Npgsql;
using System.Text.RegularExpressions;
using System.Linq;
using NpgsqlTypes;
using GrapeCity.Forguncy.Log;

namespace PostgreSql
{
    public class Common
    {
        /// <summary>
        /// Length used for varchar columns whose MaxLength is not positive, and for any DataType
        /// name that has no mapping of its own in GetTypeName.
        /// </summary>
        public const int DefaultMaxColumnLength = 500;

        /// <summary>
        /// Checks run in order: null, then numeric, then the exact runtime type name. So null and
        /// DBNull both become the bare word null, and numbers go out unquoted through ToString.
        /// </summary>
        public static string GetInsertFormatValue(object value)
        {
            string flag = "'";
            if (value == null)
            {
                return "null";
            }

            if (TypeUtilities.IsNumber(value.GetType()))
            {
                return value.ToString();
            }

            switch (value.GetType().ToString())
            {
                case "System.String":
                    // Single quotes are doubled inside the quotes, so O'Neil becomes 'O''Neil'.
                    return $"{flag}{value.ToString().Replace("'", "''")}{flag}";
                case "System.DateTime":
                    // Only the date part is written, in yyyy-MM-dd form; the time of day does not
                    // appear in the literal.
                    return $"{flag}{((DateTime)value):yyyy-MM-dd}{flag}";
                case "System.TimeSpan":
                    // hh is the hours component, so a span of 1 day 2 h 3 min 4 s is written as
                    // '02:03:04'.
                    return $"{flag}{((TimeSpan)value):hh\\:mm\\:ss}{flag}";
                case "System.Boolean":
                    // Written unquoted as True or False, which PostgreSQL reads as boolean
                    // keywords regardless of case.
                    return $"{value.ToString()}";
                case "System.DBNull":
                    return "null";
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Returns the first match in this order: an explicit DB type on the column, timestamp for
        /// the FGC_Rowversion column, int8 or numeric when TypeUtilities classifies the DataType as
        /// integer or decimal, then a switch on the lower-cased .NET type name. options is
        /// consulted only for strings.
        /// </summary>
        public static string GetTypeName(DataColumn column, FgcCreateTableOptions options = null)
        {
            string columnType = column.GetColumnDBType();
            if (!string.IsNullOrEmpty(columnType))
            {
                return columnType;
            }

            if (column.ColumnName == "FGC_Rowversion")
            {
                return "timestamp";

            }

            if (TypeUtilities.IsInteger(column.DataType))
            {
                return "int8";
            }

            if (TypeUtilities.IsDecimal(column.DataType))
            {
                return "numeric";
            }

            switch (column.DataType.Name.ToLower())
            {
                case "string":
                    // Example: MaxLength 50 gives varchar(50); with options.AutoFixLength 4000, a
                    // MaxLength of 5000 gives text; MaxLength 0 or -1 falls through to
                    // varchar(500).
                    if (column.MaxLength > 0)
                    {
                        //只要调用的是CreateTabe方法，就会根据这个判断确定是否需要修正长度
                        if (options != null && column.MaxLength > options.AutoFixLength)
                        {
                            return "text";
                        }
                        return "varchar(" + (column.MaxLength) + ")";
                    }

                    return "varchar(" + DefaultMaxColumnLength + ")";
                case "timespan":
                    return "time";
                case "datetime":
                    return "timestamp";
                case "boolean":
                    return "bool";
                case "interval":
                    return "time";
                case "bigint":
                    return "int8";
                case "numeric":
                    return "numeric";
                case "timestamp":
                    return "timestamp";
                // The DataType.Name of a byte array is Byte[], so binary columns land here as
                // bytea.
                case "byte[]":
                    return "bytea";
                case "bool":
                    return "bool";
                default:
                    return "varchar(" + DefaultMaxColumnLength + ")";
            }
        }

        /// <summary>
        /// The column name is wrapped by GetObjectNameWithSeparator before it is placed inside
        /// UNIQUE ( ).
        /// </summary>
        public static string GetUniqueConstraint(string columnName)
        {
            return "UNIQUE (" + NpgsqlDButilities.Instance.GetObjectNameWithSeparator(columnName) + ")";
        }



        /// <summary>
        /// Adds one NpgsqlParameter to parameters for each entry of valuesParameters. The parameter
        /// name maps to a column through parameterColNames, and the column maps to a declared type
        /// through typeDic. When either map is null or lacks the column, no type is set and Npgsql
        /// infers it from the value. A non-null parameterColNames must contain every parameter key,
        /// because its indexer is used directly.
        /// </summary>
        public static void GetInsertValuesParameters(Dictionary<string, object> valuesParameters, NpgsqlParameterCollection parameters, Dictionary<string, string> parameterColNames, Dictionary<string, string> typeDic)
        {
            foreach (KeyValuePair<string, object> pair in valuesParameters)
            {
                object value = pair.Value;
                // Null is replaced by DBNull.Value so the parameter is sent as SQL NULL.
                if (pair.Value == null)
                {
                    value = DBNull.Value;
                }

                NpgsqlParameter npgsqlParameter = new NpgsqlParameter(pair.Key, value);
                string columnName = parameterColNames?[pair.Key];
                string columnType = null;
                if (!string.IsNullOrEmpty(columnName)) 
                {
                    if (typeDic != null && typeDic.ContainsKey(columnName))
                    {
                        columnType = typeDic[columnName];
                    }
                }

                // Only a single parenthesized digit is removed; a longer suffix such as
                // varchar(50) is left as is.
                if(columnType != null) 
                {
                    /// timestamp(0) -> timestamp
                    columnType = _dataTypeFilterRegex.Replace(columnType, string.Empty);
                }

                // The name is matched case-insensitively against the NpgsqlDbType members; a null
                // or unmatched name leaves the parameter type unset.
                if (Enum.TryParse<NpgsqlDbType>(columnType, true, out NpgsqlDbType targetDBType))
                {
                    npgsqlParameter.NpgsqlDbType = targetDBType;
                }   
                
                // bool and time columns get explicit handling: the type is forced and the value
                // converted. Null values skip both branches, so they stay DBNull.
                if( columnType == "bool"  &&  value != DBNull.Value  &&  value != null ) 
                {
                    /// DBNull.Value && null is not support true and false.
                    npgsqlParameter.NpgsqlDbType = NpgsqlDbType.Boolean;
                    npgsqlParameter.NpgsqlValue = Convert.ToBoolean(value) ;
                
                }
                else if(columnType == "time" && value != DBNull.Value && value != null) 
                {
                    npgsqlParameter.NpgsqlDbType = NpgsqlDbType.Time;
                    // Example: the string "08:30:00" on a time column becomes a TimeSpan of 8 h 30
                    // min.
                    npgsqlParameter.NpgsqlValue = TimeSpan.Parse(value.ToString()) ;
                }

                parameters.Add(npgsqlParameter);
            }
        }

        /// <summary>
        /// <see href="https://www.npgsql.org/doc/types/basic.html"/>
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns>NpgsqlDbType</returns>
        public static NpgsqlDbType GetNpgsqlSupportDataTypeStr(string dataType)
        {
            // Lower-cases and trims the name, then maps it to an NpgsqlDbType. Several names share
            // one member: decimal and the float names all give Double, and int2, int4, serial2,
            // serial4 and integer give Integer. Any other name is logged as a warning and treated
            // as Varchar.
            switch (dataType.ToLowerInvariant()?.Trim())
            {
                case "bit":
                    return NpgsqlDbType.Bit;
                case "bool":
                case "boolean":
                    return NpgsqlDbType.Boolean;
                case "box":
                    return NpgsqlDbType.Box;
                case "bytea":
                    return NpgsqlDbType.Bytea;
                case "char":
                    return NpgsqlDbType.Char;
                case "cidr":
                    return NpgsqlDbType.Cidr;
                case "circle":
                    return NpgsqlDbType.Circle;
                case "date":
                    return NpgsqlDbType.Date;
                case "decimal":
                case "float4":
                case "float8":
                case "double":
                    return NpgsqlDbType.Double;
                case "inet":
                    return NpgsqlDbType.Inet;
                case "int2":
                case "int4":
                case "serial2":
                case "serial4":
                case "integer":
                    return NpgsqlDbType.Integer;
                case "int8":
                case "serial8":
                case "bigint":
                    return NpgsqlDbType.Bigint;
                case "interval":
                    return NpgsqlDbType.Interval;
                case "json":
                    return NpgsqlDbType.Json;
                case "jsonb":
                    return NpgsqlDbType.Jsonb;
                case "line":
                    return NpgsqlDbType.Line;
                case "lseg":
                    return NpgsqlDbType.LSeg;
                case "macaddr":
                    return NpgsqlDbType.MacAddr;
                case "money":
                    return NpgsqlDbType.Money;
                case "numeric":
                    return NpgsqlDbType.Numeric;
                case "path":
                    return NpgsqlDbType.Path;
                case "point":
                    return NpgsqlDbType.Point;
                case "polygon":
                    return NpgsqlDbType.Polygon;
                case "text":
                    return NpgsqlDbType.Text;
                case "time":
                    return NpgsqlDbType.Time;
                case "timestamp":
                    return NpgsqlDbType.Timestamp;
                case "timestamptz":
                    return NpgsqlDbType.TimestampTz;
                case "timetz":
                    return NpgsqlDbType.TimeTz;
                case "tsquery":
                    return NpgsqlDbType.TsQuery;
                case "tsvector":
                    return NpgsqlDbType.TsVector;
                case "uuid":
                    return NpgsqlDbType.Uuid;
                case "varbit":
                    return NpgsqlDbType.Varbit;
                case "varchar":
                    return NpgsqlDbType.Varchar;
                case "xml":
                    return NpgsqlDbType.Xml;
                default:
                    Logger.Warning($"GetNpgsqlSupportDataTypeStr default from {dataType} to Varchar");
                    return NpgsqlDbType.Varchar;
            }
        }

        /// <summary>
        /// Converts a stored-procedure parameter's Value with SuperConverter, according to its
        /// lower-cased, trimmed DataType. Integer names become int or long, numeric, money and the
        /// float names become double, and date, time, timetz and the timestamp names become
        /// DateTime. Every other name, and a null DataType, returns the value unchanged.
        /// </summary>
        public static object GetParValue(IStoredProcedureParameter par)
        {
            switch (par.DataType?.ToLower()?.Trim())
            {
                case "bit":
                    return par.Value;
                case "bool":
                case "boolean":
                    return SuperConverter.Convert(par.Value, typeof(bool));
                case "box":
                case "bytea":
                    return par.Value;
                case "char":
                case "cidr":
                case "circle":
                    return par.Value;
                case "date":
                    return SuperConverter.Convert(par.Value, typeof(DateTime));
                case "decimal":
                case "float4":
                case "float8":
                case "double":
                    return SuperConverter.Convert(par.Value, typeof(double));
                case "inet":
                    return par.Value;
                case "int2":
                case "int4":
                    return SuperConverter.Convert(par.Value, typeof(int));
                case "int8":
                case "serial8":
                case "bigint":
                    return SuperConverter.Convert(par.Value, typeof(long));
                case "serial2":
                case "serial4":
                case "integer":
                    return SuperConverter.Convert(par.Value, typeof(int));
                case "line":
                case "json":
                case "lseg":
                case "macaddr":
                case "jsonb":
                case "interval":
                    return par.Value;
                case "numeric":
                case "money":
                    return SuperConverter.Convert(par.Value, typeof(double));
                case "text":
                case "path":
                case "polygon":
                case "point":
                    return par.Value;
                case "time":
                case "timetz":
                case "timestamp":
                case "timestamptz":
                    return SuperConverter.Convert(par.Value, typeof(DateTime));
                case "xml":
                case "uuid":
                case "tsquery":
                case "varchar":
                case "varbit":
                case "tsvector":
                    return par.Value;
                default:
                    return par.Value;
            }
        }

        /// <summary>
        /// Matches one digit in parentheses. It is static, so it is compiled once and shared by all
        /// calls.
        /// </summary>
        protected static readonly Regex _dataTypeFilterRegex = new Regex(@"\(([0-9])\)", RegexOptions.Compiled);
    }
}
