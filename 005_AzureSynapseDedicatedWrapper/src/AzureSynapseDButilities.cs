/*
 * Supplies Azure Synapse dialect settings to the platform's DBUtilities base. These cover
 * bracket-quoted identifiers, "@p"-prefixed named parameters, feature switches, and the parameter
 * types offered for stored-procedure execution. One lazily created shared instance is exposed
 * through Instance, which other classes such as the support-ability class call into. The class
 * also turns a stored column-default expression into display text by stripping its quoting and
 * parentheses.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace AzureSynapseDedicatedWrapper
{
    public class AzureSynapseDButilities : DBUtilities
    {
        /// <summary>
        /// Created on the first read of Instance and returned for every later read.
        /// </summary>
        private static AzureSynapseDButilities _instance;
        public static AzureSynapseDButilities Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AzureSynapseDButilities();
                }
                return _instance;
            }
        }

        public override string TableAliasKeyWord => "as";

        public override string PreIdentifier => "[";

        public override string EndIdentifier => "]";

        #region 参数

        public override string ParameterSymbol => "@";

        public override string DbParameterNamePrefix => "@p";

        public override bool DbParameterNameWithSymbol => true;


        #endregion

        /// <summary>
        /// Null, empty, and any spelling of "null" yield null, so callers get null both for "no
        /// default" and for an explicit NULL default.
        /// </summary>
        public string GetDefaultValueShowStr(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            if (input.Trim().ToLowerInvariant() == "null")
            {
                return null;
            }

            var value = input.Trim();

            // The regex is unanchored, so any N'…' inside the value counts. The cut then drops the
            // first three and the last two characters, which fits a value shaped like (N'abc'):
            // that has length 8, and Substring(3, 3) gives "abc".
            string regString = @"(N'.{0,}')";
            var output = Regex.Match(value.ToString(), regString);
            if (output.Success)
            {
                return value.Substring(3, value.Length - 5);
            }

            // Otherwise, leading '(' and quote characters and trailing ')' and quote characters
            // are skipped. For example, "((0))" gives start 2 and end 2, so len is 1 and the
            // result is "0". A value of just "''" gives start 2 and end -1, so len is -2 and the
            // result is null.
            int start = 0;
            for (start = 0; start < value.Length; start++)
            {
                if (value[start] == '(' || value[start] == '\'')
                {
                    continue;
                }

                break;
            }

            int end = value.Length - 1;
            for (end = value.Length - 1; end >= 0; end--)
            {
                if (value[end] == ')' || value[end] == '\'')
                {
                    continue;
                }

                break;
            }

            var len = (end - start) + 1;
            if (len > 0)
            {
                return value.Substring(start, len);
            }

            return null;
        }

        #region 特殊情况

        // 用户信息保存的表的名字长度
        public override int MaxUserInfoTableNameLength => 30;

        // varchar等column类型是否支持length 为max 的情况
        public override bool IsVarCharDataTypeSupportMax => true;

        /// <summary>
        /// UniqueIdentifier类型出来的文本框限制字符长度为36
        /// </summary>
        public override bool IsUniqueDataTypeSupportSetLength => false;

        #endregion

        #region sql文本转换
        /// <summary>
        /// Doubling every closing bracket keeps a name as one identifier: a]b becomes [a]]b].
        /// </summary>
        public override string GetObjectNameWithSeparator(string objectName)
        {
            return "[" + objectName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Empty names give an empty string. A name with a '[' somewhere before a ']' is taken as
        /// already wrapped and returned untouched. Otherwise both parts are escaped and wrapped, so
        /// schema dbo and table T give [dbo].[T].
        /// </summary>
        public override string GetWrapperFullName(string objectName, string tableSchema = null)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                return string.Empty;
            }

            //objectName 可能传的是 [某个schema].[XXX] 这种形式。不能简单的处理为  [某个schema].[XXX] 即如上的情况。
            if (Regex.IsMatch(objectName, ".*\\[.*\\]"))
            {
                return objectName;
            }

            objectName = objectName.Replace("]", "]]");
            if (string.IsNullOrEmpty(tableSchema))
            {
                return "[" + objectName + "]";
            }

            tableSchema = tableSchema.Replace("]", "]]");
            return string.Format("[{0}].[{1}]", tableSchema, objectName);
        }

        /// <summary>
        /// 里面含有空格的activeview会报错。
        /// </summary>
        /// <returns></returns>
        public override string GetColumnNameAction(string columnValue)
        {
            // This produces a Unicode literal with single quotes doubled, so O'Neil becomes
            // N'O''Neil'. A null value gives N''.
            return "N'" + columnValue?.Replace("'", "''") + "'";
        }

        public override string GetDefaultCreateViewSql()
        {
            // This is a format template that puts argument {1} as the schema before argument {0}.
            return "SELECT * FROM [{1}].[{0}]";
        }
        
        /// <summary>
        /// RowVersion 应该设置为 Date8
        /// </summary>
        public override bool IsRowVersionSupportTimeStamp => false;

        /// <summary>
        /// 与连接表名相同
        /// </summary>
        public override bool IsTableSchemaSameWithConnectedTableInSQLTemplate => true;

        #endregion

        #region 不支持的功能

        /// <summary>
        /// 转换表/视图时果否添加 schema
        /// </summary>
        public override bool IsAddTableSchemaWhenConvertTableOrView => true;

        // 在设计器中判断是否需要设置RowVersion
        public override bool IsNeedSetRowVersionInDesigner => false;

        public override bool IsStoredProcedureSupportReturningValue => true;

        
        // 不支持创建工作流节点
        public override bool IsSupportCreateProcess => false;

        public override bool IsTableSupportOldWorkflow => false;

        /// <summary>
        /// 是否支持 在按钮条件中，列表视图状态改变按添加了条件之后
        /// 使用 列表视图都会自己建临时表
        /// 这种情况下 生产模式不建
        /// </summary>
        public override bool IsSupportCreateListViewStatusCacheTable => false;

        #endregion

        /// <summary>
        /// 获取执行存储过程操作器 参数设置 默认类型 存储过程中的参数类型
        /// </summary>
        /// <returns></returns>
        public override int GetExecuteSqlDefaultParamType()
        {
            // The type is cast to int so that it lines up with the int values in
            // GetExecuteSqlParamTypes.
            return (int)System.Data.SqlDbType.VarChar;
        }

        /// <summary>
        /// 获取执行存储过程操作器 参数设置 类型列表 存储过程中的参数类型
        /// </summary>
        public override Dictionary<string, int> GetExecuteSqlParamTypes()
        {
            // Only these SqlDbType members are offered as stored-procedure parameter types.
            // Binary, text, xml, and similar types are absent from the list.
            return LoadDbTypes<SqlDbType>(
                new List<SqlDbType>()
                {
                    SqlDbType.BigInt, SqlDbType.Bit, SqlDbType.Char, SqlDbType.DateTime, SqlDbType.Decimal,
                    SqlDbType.Float, SqlDbType.Int, SqlDbType.Money, SqlDbType.NChar, SqlDbType.NVarChar,
                    SqlDbType.Real, SqlDbType.TinyInt, SqlDbType.VarChar, SqlDbType.Date, SqlDbType.Time,
                    SqlDbType.DateTime2, SqlDbType.SmallDateTime, SqlDbType.SmallInt, SqlDbType.SmallMoney,
                    SqlDbType.DateTimeOffset
                });
        }
    }
}
