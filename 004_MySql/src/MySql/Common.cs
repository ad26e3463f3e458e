/*
 * Turns .NET values and DataColumn types into MySQL SQL pieces. GetInsertFormatValue writes one
 * value as an insert literal, GetTypeName chooses a column type, and GetInsertValuesParameters
 * copies named values into a MySqlConnector parameter collection. The literal writer asks the
 * shared MySqlDButilities instance whether a value is a current-timestamp default.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using MySqlConnector;
using System.Data;


namespace MySql
{
    public class Common
    {
        /// <summary>
        /// Varchar length used when a string column has no positive MaxLength, and for any type the
        /// switch does not match.
        /// </summary>
        public const int DefaultMaxColumnLength = 190;

        /// <summary>
        /// Checks run in order: null, current-timestamp default, numeric types, then the runtime
        /// type name. Null and DBNull both give the bare word null, and unmatched types fall back
        /// to ToString without quotes.
        /// </summary>
        public static string GetInsertFormatValue(object value)
        {
            string quotation = "'";
            if (value == null)
            {
                return "null";
            }
            // The current-timestamp default is written as is, so the column is set on insert
            // only.
            if (MySqlDButilities.Instance.IsCurrentTimeStampDefaultValue(value.ToString()))
            {
                return value.ToString();
            }
            if (value.GetType().IsNumber())
            {
                return value.ToString();
            }
            switch (value.GetType().ToString())
            {
                case "System.String":
                    // Backslashes are doubled first, then single quotes, so It's\x becomes
                    // 'It''s\\x'.
                    return $"{quotation}{value.ToString().Replace("\\", "\\\\").Replace("'", "''")}{quotation}";
                case "System.DateTime":
                    // Only the date part is written; the time of day is not.
                    return $"{quotation}{((DateTime)value):yyyy-MM-dd}{quotation}";
                case "System.TimeSpan":
                    return $"{quotation}{((TimeSpan)value):hh\\:mm\\:ss}{quotation}";
                case "System.DBNull":
                    return "null";
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// An explicit type from GetColumnDBType wins, then the FGC_Rowversion name, then integer
        /// types give bigint and decimal types give double. Only a string with a positive MaxLength
        /// leaves the switch.
        /// </summary>
        public static string GetTypeName(DataColumn column, FgcCreateTableOptions? options = null)
        {
            string typeNameOverride = column.GetColumnDBType();
            if (!string.IsNullOrEmpty(typeNameOverride))
                return typeNameOverride;
            if (column.ColumnName == "FGC_Rowversion")
                return "timestamp(6)";
            if (column.DataType.IsInteger())
                return "bigint";
            if (column.DataType.IsDecimal())
                return "double";

            switch (column.DataType.Name.ToLower())
            {
                case "string":
                    if (column.MaxLength <= 0)
                        return "varchar(" + DefaultMaxColumnLength + ")";
                    break;
                case "timespan":
                    return "time";
                case "datetime":
                    return "datetime";
                case "boolean":
                    return "tinyint(1)";
                case "bool":
                    return "tinyint(1)";
                case "byte[]":
                    return "blob";
                default:
                    return "varchar(" + DefaultMaxColumnLength + ")";
            }

            // With AutoFixLength 255, MaxLength 300 gives text and 70000 gives longtext; without
            // options, 300 gives varchar(300).
            if (options != null && column.MaxLength > options.AutoFixLength)
            {
                if (column.MaxLength > 65000)
                    return "longtext";

                return "text";
            }

            return "varchar(" + column.MaxLength + ")";
        }


        /// <summary>
        /// Each key becomes the parameter name exactly as given.
        /// </summary>
        public static void GetInsertValuesParameters(Dictionary<string, object> valuesParameters, MySqlParameterCollection parameters)
        {
            foreach (var parameter in valuesParameters)
                parameters.AddWithValue(parameter.Key, parameter.Value);
        }
    }
}
