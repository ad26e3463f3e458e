/*
 * Holds the PostgreSQL dialect settings for the data access layer. These cover double-quoted
 * identifiers, @p-prefixed parameters, trigger disable and enable statements, view SQL patterns
 * and the parameter types allowed in executed SQL. It also turns raw column default expressions
 * into display text. One shared instance is created on first use of Instance and then reused.
 */
using GrapeCity.Forguncy.DataBaseApi;
using NpgsqlTypes;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PostgreSql
{
    public class NpgsqlDButilities : DBUtilities
    {
        private static NpgsqlDButilities _instance;

        /// <summary>
        /// Schema names written as quoted SQL literals separated by commas, ready to drop into an
        /// IN list.
        /// </summary>
        public const string SYSUSERS = "'pg_catalog', 'information_schema'";

        public static NpgsqlDButilities Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NpgsqlDButilities();
                }
                return _instance;
            }
        }

        public override string TableAliasKeyWord => "as";

        public override string PreIdentifier => @"""";

        public override string EndIdentifier => @"""";

        public override string ParameterSymbol => "@";

        public override string DbParameterNamePrefix => "@p";

        public override bool DbParameterNameWithSymbol => true;

        public string GetDefaultValueShowStr(string defaultValueOfColumn)
        {
            // Null, empty or a literal null in any case means no default to show.
            if (string.IsNullOrEmpty(defaultValueOfColumn) || defaultValueOfColumn.Trim().ToLowerInvariant() == "null")
            {
                return null;
            }

            defaultValueOfColumn = defaultValueOfColumn.Trim();

            // Sequence defaults such as nextval('t_id_seq'::regclass) and current-timestamp
            // defaults are generated by the server, so no value is shown for them.
            if (defaultValueOfColumn.ToLower().StartsWith("nextval('") && defaultValueOfColumn.ToLower().EndsWith("'::regclass)")
                ||IsCurrentTimeStampDefaultValue(defaultValueOfColumn))
            {
                //ignore nextval & CURRENT_TIMESTAMP
                return null;
            }

            // For a cast default the text before the first "::" is taken, and quotes are stripped
            // only if it is quoted. 'abc'::character varying gives abc, but 0::numeric is returned
            // whole because "0" is not quoted.
            if (defaultValueOfColumn.Contains("::"))
            {
                var defaultStr = defaultValueOfColumn.Substring(0, defaultValueOfColumn.IndexOf("::"));
                if (defaultStr.StartsWith("'") && defaultStr.EndsWith("'"))
                {
                    return defaultStr.TrimStart('\'').TrimEnd('\'');
                }
            }

            return defaultValueOfColumn;
        }

        public override string GetObjectNameWithSeparator(string objectName)
        {
            return PreIdentifier + FixDoubleQuotation(objectName) + EndIdentifier;
        }

        public override string GetWrapperFullName(string objectName, string schema = null)
        {
            // Any name containing at least two double quotes is treated as already wrapped and
            // returned unchanged, schema included.
            if (Regex.IsMatch(objectName, @".*"".*"""))
            {
                // 给定的 objectName 已经带有引号，直接返回
                return objectName;
            }
            objectName = FixDoubleQuotation(objectName);
            if (string.IsNullOrEmpty(schema))
            {
                return $@"""{objectName}""";
            }

            schema = FixDoubleQuotation(schema);
            // Schema public with name orders gives "public"."orders".
            return $@"""{schema}"".""{objectName}""";
        }

        public override string GetJoinColumnNames(IList<string> viewCol)
        {
            // Each column is aliased to a quoted copy of its own name, so Name becomes Name AS
            // "Name".
            return string.Join(",", viewCol.Select(o => o + " AS " + "\"" + o + "\""));
        }

        public override string GetDefaultCreateViewSql()
        {
            // Format pattern in which {1} is the schema and {0} the object name.
            var pattern = "SELECT * FROM \"{1}\".\"{0}\"";
            return pattern;
        }

        public override bool IsAutoDisableTrigger => true;

        public override string GetDisableTriggerSQL(string tableName)
        {
            // The table name is inserted exactly as given, so it must already be quoted where
            // needed.
            return "alter table " + tableName + " disable trigger all;";
        }

        public override string GetEnableTriggerSQL(string tableName)
        {
            return "alter table " + tableName + " enable trigger all;";
        }

        public override bool ConvertProcessTableToLowerCase => true;

        public override bool IsAddTableSchemaWhenConvertTableOrView => true;

        public override bool IsProcessTableConvertHide => false;

        /// <summary>
        /// PostgreSql 存储过程返回值是表(SetOf),但是 Npgsql 是不支持的,这个东西的真正原因在于 PostgreSql 的存储过程;
        /// Npgsql 在1.22 版本中添加了 ReturnSet 功能用于支撑返回 Set 的存储过程;
        /// Wrapper 的原意是根据是否能支持这一功能来添加属性 ,但是发现机制不完善,故暂时添加 false ,允许设计器删除 ReturnSet 功能
        /// 如果 PG 存储过程有此功能,需自行去掉 ReturnSet 属性
        /// </summary>
        public override bool IsStoredProcedureSupportReturnSet => false;

        /// <summary>
        /// 处理特殊的表定义，特殊就特殊在表结构不能控制，但是结果跟表定义一致
        /// 如 show 名，show 字段
        /// </summary>
        public override bool IsTableSchemaSameWithConnectedTableInSQLTemplate => true;

        public override int GetExecuteSqlDefaultParamType()
        {
            // Returns the integer value of the Varchar enum member.
            return (int)NpgsqlDbType.Varchar;
        }

        /// <summary>
        /// Only these thirteen NpgsqlDbType members are offered as parameter types for executed
        /// SQL.
        /// </summary>
        public override Dictionary<string, int> GetExecuteSqlParamTypes()
        {
            //有些类型，sql没办法直接转，所以最多只支持一下几种类型
            return LoadDbTypes<NpgsqlDbType>(new List<NpgsqlDbType>()
            {
                NpgsqlDbType.Double, NpgsqlDbType.Integer, NpgsqlDbType.Numeric, NpgsqlDbType.Bigint,
                NpgsqlDbType.Real, NpgsqlDbType.Boolean, NpgsqlDbType.Bytea, NpgsqlDbType.Array, NpgsqlDbType.Date, NpgsqlDbType.Time
                , NpgsqlDbType.Smallint, NpgsqlDbType.Varchar, NpgsqlDbType.Varbit
            });
        }
    }
}
