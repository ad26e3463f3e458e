/*
 * Supplies MySQL dialect details to the DBUtilities base: backtick quoting of identifiers, "?"
 * parameters named with the "?p" prefix, the "as" alias keyword, a default view query and the
 * MySqlDbType values offered for executed SQL parameters. One instance is created on first use and
 * shared through Instance, which Common and MySqlDbSupportAbility both use. It also turns a
 * column's stored default-value text into the value shown to users.
 */
using GrapeCity.Forguncy.DataBaseApi;
using MySqlConnector;
using System.Text.RegularExpressions;

namespace MySql
{
    public class MySqlDButilities : DBUtilities
    {
        static MySqlDButilities ?_instance = null;

        public static MySqlDButilities Instance
        {
            get
            {
                _instance ??= new MySqlDButilities();

                return _instance;
            }
        }

        public override string TableAliasKeyWord => "as";

        public override string PreIdentifier => "`";

        public override string EndIdentifier => "`";

        public override string ParameterSymbol => "?";

        public override string DbParameterNamePrefix => "?p";

        public override bool DbParameterNameWithSymbol => true;
        
        /// <summary>
        /// Returns null for empty text, the word null or a current-timestamp default; otherwise
        /// strips quotes by form, so 'abc' gives abc, b'1' gives 1 and 5 stays 5. The b'...' form
        /// reaches the second branch because it does not start with a quote.
        /// </summary>
        public string GetDefaultValueShowStr(string defaultValueOfColumn)
        {
            if (string.IsNullOrEmpty(defaultValueOfColumn) || defaultValueOfColumn.Trim().ToLowerInvariant() == "null")
            {
                return null;
            }

            defaultValueOfColumn = defaultValueOfColumn.Trim();
            if (IsCurrentTimeStampDefaultValue(defaultValueOfColumn))
                return null;

            if (defaultValueOfColumn.StartsWith("'") && defaultValueOfColumn.EndsWith("'"))
            {
                // 可能是字符串
                return defaultValueOfColumn.TrimStart('\'').TrimEnd('\'');
            }
            else if (defaultValueOfColumn.StartsWith("b'") && defaultValueOfColumn.EndsWith("'"))
            {
                // 可能是布尔
                return defaultValueOfColumn.Substring(2).TrimEnd('\'');
            }
            else
            {
                // 只能认为是数字了
                return defaultValueOfColumn;
            }
        }

        /// <summary>
        /// Doubles backticks inside the name and wraps it, so a`b becomes `a``b`; a null name gives
        /// ``.
        /// </summary>
        public override string GetObjectNameWithSeparator(string ObjectName)
        {
            return $"`{ObjectName?.Replace("`", "``")}`";
        }

        public override string GetWrapperFullName(string objectName, string? schema = null)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                return string.Empty;
            }

            // Any name holding two backticks is taken as already quoted and returned as is, with
            // the schema ignored.
            if (Regex.IsMatch(objectName, ".*`.*`"))
            {
                return objectName;
            }

            // 防止 objectName 里本来存在 `` 导致标识符解析错误
            objectName = objectName.Replace("`", "``");

            if (string.IsNullOrEmpty(schema))
            {
                return "`" + objectName + "`";
            }

            // 防止 schema 里本来存在 `` 导致标识符解析错误
            schema = schema.Replace("`", "``");

            // For orders in schema shop this gives `shop`.`orders`.
            return string.Format("`{0}`.`{1}`", schema, objectName);
        }

        /// <summary>
        /// The {0} in the returned text is a format placeholder for the table name.
        /// </summary>
        public override string GetDefaultCreateViewSql()
        {
            return "SELECT * FROM `{0}`";
        }
        public override bool IsProcessTableConvertHide => false;

        public override bool IsNeedRestartServerAfterStoredProcedureInfoChangedInDataBase => true;

        public override int GetExecuteSqlDefaultParamType()
        {
            return (int)MySqlDbType.VarChar;
        }
        /// <summary>
        /// Passes this fixed list to the base LoadDbTypes, whose dictionary is returned as is.
        /// </summary>
        public override Dictionary<string,int> GetExecuteSqlParamTypes()
        {
            return LoadDbTypes(new List<MySqlDbType>()
            {
                MySqlDbType.Bit,
                MySqlDbType.Double,
                MySqlDbType.Int16,
                MySqlDbType.Int24,
                MySqlDbType.Int32,
                MySqlDbType.Int64,
                MySqlDbType.Float,
                MySqlDbType.Byte,
                MySqlDbType.Decimal,
                MySqlDbType.NewDecimal,
                MySqlDbType.String,
                MySqlDbType.VarChar,
                MySqlDbType.Year,
                MySqlDbType.Geometry,
                MySqlDbType.Enum,
                MySqlDbType.Set,
                MySqlDbType.Date,
                MySqlDbType.Timestamp,
                MySqlDbType.DateTime,
                MySqlDbType.Time
            });
        }

    }
}
