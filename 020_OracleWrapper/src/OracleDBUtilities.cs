/*
 * Supplies Oracle SQL syntax to the shared data-access layer: identifiers are wrapped in double
 * quotes, parameters are written with a :p prefix, and aliases take no keyword. A single lazily
 * created instance, reached through Instance, is also used by the column capability checks.
 */
using System;
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;

namespace OracleWrapper
{
    public class OracleDBUtilities : GrapeCity.Forguncy.DataBaseApi.DBUtilities
    {
        private static OracleDBUtilities _instance;

        /// <summary>
        /// The first read creates the shared instance; later reads return the same object.
        /// </summary>
        public static OracleDBUtilities Instance => _instance ??= new OracleDBUtilities();

        public override string TableAliasKeyWord => string.Empty;

        public override string PreIdentifier => "\"";

        public override string EndIdentifier => "\"";

        public override string ParameterSymbol => ":";

        public override string DbParameterNamePrefix => ":p";

        public override bool DbParameterNameWithSymbol => true;

        public override bool IsRowVersionSupportTimeStamp => false;

        public override bool IsProcessTableConvertHide => false;

        public override bool IsNeedWorkFlowHistoryID => true;

        public override bool IsNeedWorkFlowTableIDColumnIsString => true;

        public override string GetObjectNameWithSeparator(string objectName)
        {
            return $"\"{FixDoubleQuotation(objectName)}\"";
        }

        public override string GetWrapperFullName(string objectName, string schema = null)
        {
            if (string.IsNullOrEmpty(objectName))
                return string.Empty;
            // A name with at least two double quotes, such as "HR"."EMP", is taken as already
            // quoted and returned unchanged, and the schema argument is ignored.
            if (System.Text.RegularExpressions.Regex.IsMatch(objectName, @".*""" + ".*" + @""""))
            {
                return objectName;
            }
            else
            {
                // Otherwise the name and any schema pass through FixDoubleQuotation before
                // wrapping, so EMP with schema HR becomes "HR"."EMP".
                objectName = FixDoubleQuotation(objectName);
                if (string.IsNullOrEmpty(schema))
                {
                    return "\"" + objectName + "\"";
                }
                else
                {
                    schema = FixDoubleQuotation(schema);
                    return $"\"{schema}\".\"{objectName}\"";
                }
            }
        }

        public override string GetColumnNameAction(string columnValue)
        {
            // Doubling single quotes keeps the value inside one string literal: O'Neil becomes
            // TO_NCHAR('O''Neil'), and a null value yields TO_NCHAR('').
            return "TO_NCHAR('" + columnValue?.Replace("'", "''") + "')";
        }

        public override string GetDefaultCreateViewSql()
        {
            return @"SELECT * FROM ""{0}""";
        }

        public override object GetWorkFlowHistoryID()
        {
            // Returns a new GUID string on each call, which fits the string workflow ID column
            // required above.
            return Guid.NewGuid().ToString();
        }

        public override bool IsStoredProcedureSupportReturnSet => false;

        public override bool IsOnlyShowCurrentUserTableWhenImportDatabase => true;

        /// <summary>
        /// 获得创建对象参数的字符串
        /// </summary>
        /// <returns>对象相关属性的字符串：临时/替代</returns>
        public string GetCreateObjectOptionString(CreateObjectOption option)
        {
            switch (option)
            {
                case CreateObjectOption.Temporary:
                    return "GLOBAL TEMPORARY";
                case CreateObjectOption.Replace:
                    return "OR REPLACE";
            }
            return "";
        }

        public string GetDefaultValueShowStr(string defaultValueOfColumn)
        {
            // Empty input, or the word null in any letter case, means there is no default to show.
            if (string.IsNullOrEmpty(defaultValueOfColumn) || defaultValueOfColumn.Trim().ToLowerInvariant() == "null")
            {
                return null;
            }
            defaultValueOfColumn = defaultValueOfColumn.Trim();
            // Sequence calls such as SEQ.NEXTVAL and current-timestamp defaults are produced by
            // the database, so nothing is shown for them.
            if (defaultValueOfColumn.ToLower().EndsWith(".nextval") || IsCurrentTimeStampDefaultValue(defaultValueOfColumn))
            {
                return null;
            }
            if (defaultValueOfColumn.StartsWith("'") && defaultValueOfColumn.EndsWith("'"))
            {
                // Every leading and trailing quote is stripped, so input "  'abc'  " is first
                // trimmed to 'abc' and then shown as abc.
                return defaultValueOfColumn.TrimStart('\'').TrimEnd('\'');
            }

            return defaultValueOfColumn;
        }

        public override int GetExecuteSqlDefaultParamType()
        {
            return (int)OracleDbType.Varchar2;
        }
        public override Dictionary<string, int> GetExecuteSqlParamTypes()
        {
            // Varchar2, the default from GetExecuteSqlDefaultParamType, is one of these types
            // offered for parameters of executed SQL.
            return LoadDbTypes(new List<OracleDbType>
            {
                OracleDbType.Clob,
                OracleDbType.Long,
                OracleDbType.LongRaw,
                OracleDbType.NClob,
                OracleDbType.NVarchar2,
                OracleDbType.Raw,
                OracleDbType.Varchar2,
                OracleDbType.RefCursor,
                OracleDbType.Date
            });
        }
    }
}
