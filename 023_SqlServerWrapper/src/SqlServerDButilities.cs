/*
 * Holds the SQL Server dialect settings for the data API as one shared instance: bracket quoting,
 * the @ parameter symbol and @p parameter-name prefix, length limits and feature flags. Builders
 * elsewhere call GetWrapperFullName on Instance to quote table, column, constraint and index
 * names. GetDefaultValueShowStr turns a stored default-value expression into display text, and
 * GetExecuteSqlParamTypes lists the SqlDbType values offered for executed SQL parameters.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Text.RegularExpressions;

namespace SqlServerWrapper
{
    public class SqlServerDButilities : DBUtilities
    {
        private static SqlServerDButilities _instance;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static SqlServerDButilities Instance => _instance ??= new SqlServerDButilities();

        public override string TableAliasKeyWord => "as";

        public override string PreIdentifier => "[";

        public override string EndIdentifier => "]";

        public override string ParameterSymbol => "@";

        public override string DbParameterNamePrefix => "@p";

        public override bool DbParameterNameWithSymbol => true;

        /// <summary>
        /// Returns null for empty input or for a literal NULL in any letter case, ignoring
        /// surrounding spaces.
        /// </summary>
        public string GetDefaultValueShowStr(string input)
        {
            if (string.IsNullOrEmpty(input) || input.Trim().ToLowerInvariant() == "null")
            {
                return null;
            }
            var defaultValueStr = input.Trim();
            string mathStr = @"(N'.{0,}')";
            // A Unicode literal is taken to sit inside one pair of parentheses; for (N'abc') the
            // substring starts at index 3 with length 8-5, giving abc.
            if (Regex.Match(defaultValueStr.ToString(), mathStr).Success)
            {
                //( N'0' ), 先去掉两边小括号，然后去掉->N'  <- 这个
                return defaultValueStr.Substring(3, defaultValueStr.Length - 5);
            }

            // Otherwise parentheses and single quotes are stripped from each end independently;
            // ((0)) gives i=2 and j=2 and returns 0.
            int i = 0;
            for (; i < defaultValueStr.Length; i++)
            {
                if (defaultValueStr[i] != '(' && defaultValueStr[i] != '\'')
                {
                    break;
                }
            }

            int j = defaultValueStr.Length - 1;

            for (; j >= 0; j--)
            {
                if (defaultValueStr[j] != ')' && defaultValueStr[j] != '\'')
                {
                    break;
                }
            }

            int length = j - i + 1;
            // When nothing lies between the stripped ends, as for ('') where i=3 and j=0, the
            // length is negative and null is returned.
            if (length > 0)
            {
                return defaultValueStr.Substring(i, length);
            }
            else
            {
                return null;
            }
        }

        public override int MaxUserInfoTableNameLength => 30;

        public override bool IsVarCharDataTypeSupportMax => true;

        public override bool IsUniqueDataTypeSupportSetLength => false;

        public override string GetObjectNameWithSeparator(string objectName)
        {
            // Always brackets the name and doubles any closing bracket, with no check for existing
            // quoting.
            return "[" + objectName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// A name that already contains a bracketed part is returned unchanged and the schema is
        /// ignored. Otherwise closing brackets are doubled so the name stays inside its quotes;
        /// ("Order]s", "dbo") gives [dbo].[Order]]s].
        /// </summary>
        public override string GetWrapperFullName(string objectName, string schema = null)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                return "";
            }
            if (Regex.IsMatch(objectName, @".*\[.*\]"))
            {
                return objectName;
            }
            objectName = objectName.Replace("]", "]]");

            if (string.IsNullOrEmpty(schema))
            {
                return $"[{objectName}]";
            }
            schema = schema.Replace("]", "]]");
            return $"[{schema}].[{objectName}]";
        }

        public override string GetColumnNameAction(string columnValue)
        {
            return "N'" + columnValue + "'";
        }

        public override string GetDefaultCreateViewSql()
        {
            // Placeholder {1} fills the schema position and {0} the object name.
            return "SELECT * FROM [{1}].[{0}]";
        }

        public override bool IsRowVersionSupportTimeStamp => false;
        public override bool IsAddTableSchemaWhenConvertTableOrView => true;

        public override bool IsNeedSetRowVersionInDesigner => false;

        public override bool IsProcessTableConvertHide => false;

        public override bool IsStoredProcedureSupportReturningValue => true;

        public override bool IsTableSchemaSameWithConnectedTableInSQLTemplate => true;

        public override int GetExecuteSqlDefaultParamType() => (int)System.Data.SqlDbType.VarChar;

        public override System.Collections.Generic.Dictionary<string, int> GetExecuteSqlParamTypes()
            => LoadDbTypes<System.Data.SqlDbType>(new System.Collections.Generic.List<System.Data.SqlDbType>
                {
                    System.Data.SqlDbType.BigInt,
                    System.Data.SqlDbType.Bit,
                    System.Data.SqlDbType.Char,
                    System.Data.SqlDbType.DateTime,
                    System.Data.SqlDbType.Decimal,
                    System.Data.SqlDbType.Float,
                    System.Data.SqlDbType.Int,
                    System.Data.SqlDbType.Money,
                    System.Data.SqlDbType.NChar,
                    System.Data.SqlDbType.NVarChar,
                    System.Data.SqlDbType.Real,
                    System.Data.SqlDbType.TinyInt,
                    System.Data.SqlDbType.VarChar,
                    System.Data.SqlDbType.Date,
                    System.Data.SqlDbType.Time,
                    System.Data.SqlDbType.DateTime2,
                    System.Data.SqlDbType.SmallDateTime,
                    System.Data.SqlDbType.SmallInt,
                    System.Data.SqlDbType.SmallMoney,
                    System.Data.SqlDbType.DateTimeOffset
                });
    }
}
