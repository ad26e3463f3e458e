/*
 * Supplies HANA SQL dialect details to the database layer, shared through the lazily created
 * Instance. Identifiers are wrapped in double quotes and parameters use a colon prefix.
 * GetTypeName maps DataColumn types to HANA column types, and GetInsertFormatValue turns values
 * into SQL literals for insert text. The remaining members report which HANA parameter types may
 * be used when executing SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using Sap.Data.Hana;

namespace HanaDbWrapper
{
    public class HanaDbUtilities : DBUtilities
    {
        //导入数据的时候过滤系统表，添加以下列表
        public const string SYSUSERS = "'SYS', '_SYS_AFL', '_SYS_AUDIT', '_SYS_BI', '_SYS_DI', '_SYS_EPM', '_SYS_PLAN_STABILITY', '_SYS_REPO', '_SYS_RT', '_SYS_SECURITY', '_SYS_SQL_ANALYZER', '_SYS_STATISTICS', '_SYS_TASK', '_SYS_ADVISOR', '_SYS_BIC', '_SYS_DATA_ANONYMIZATION', '_SYS_TELEMETRY', '_SYS_WORKLOAD_REPLAY', '_SYS_XS', 'HANA_XS_BASE', 'SAP_REST_API', 'SAP_XS_LM_PE', 'SAP_XS_LM', 'SAP_XS_USAGE', 'UIS', 'SYS_DATABASES', '_SYS_HOST_SNAPSHOT', 'PAL_STEM_TFIDF', 'SAP_PA_APL', '_SYS_DI#BROKER_CG'";
        //导入数据的时候过滤系统表，添加以上列表

        //创建表时设置某列是doublequotation列构建的默认的列长度
        public const int DefaultMaxColumnLength = 500;

        /// <summary>
        /// Created on the first read of Instance and returned on every later read.
        /// </summary>
        private static HanaDbUtilities _instance;

        public static HanaDbUtilities Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HanaDbUtilities();
                }
                return _instance;
            } 
        }
        
        public override string TableAliasKeyWord => "as";

        //连接表名字的方式
        public override string PreIdentifier => "\"";

        public override string EndIdentifier => "\"";

        public override string ParameterSymbol => ":";

        public override string DbParameterNamePrefix => ":p";

        public override bool DbParameterNameWithSymbol => true;

        //是否需要手动设置RowVersion,也就是如果指定列作为RowVersion，那么需要返回true
        public override bool IsNeedSetRowVersionInDesigner => true;

        public override bool IsTableSchemaSameWithConnectedTableInSQLTemplate => true;

        public override bool IsSupportCreateProcess => false;

        public override string GetWrapperFullName(string objectName, string tableSchema = null)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                return string.Empty;
            }

            // Any name containing at least two double quotes, such as "S"."T", is taken as already
            // wrapped and returned unchanged.
            if (Regex.IsMatch(objectName, ".*\".*\""))
            {
                return objectName;
            }

            objectName = FixDoubleQuotation(objectName);

            // Without a schema the result is one quoted part; with one it is two quoted parts
            // joined by a dot.
            if (string.IsNullOrEmpty(tableSchema))
            {
                return $"\"{objectName}\"";
            }

            tableSchema = FixDoubleQuotation(tableSchema);
            return $"\"{tableSchema}\".\"{objectName}\"";
        }

        public override string GetObjectNameWithSeparator(string objectName)
        {
            return "\"" + FixDoubleQuotation(objectName) + "\"";
        }

        public string GetTypeName(DataColumn column, FgcCreateTableOptions options = null)
        {
            // An explicit database type on the column wins over every inference below.
            var dbType = column.GetColumnDBType();
            if (!string.IsNullOrEmpty(dbType))
            {
                return dbType;
            }

            if (column.ColumnName == "FGC_Rowversion")
            {
                return "TIMESTAMP";
            }

            // Every integer width becomes BIGINT, and decimals get no precision or scale.
            if (column.DataType.IsInteger())
            {
                return "BIGINT";
            }
            if (column.DataType.IsDecimal())
            {
                return "DECIMAL";
            }

            switch (column.DataType.Name.ToLower())
            {
                case "string":
                    // Strings with no set length get NVARCHAR(500). Strings with a positive length
                    // break out to the length checks after the switch, and they are the only case
                    // that reaches them.
                    if (column.MaxLength <= 0)
                    {
                        return "NVARCHAR(" + DefaultMaxColumnLength + ")";
                    }

                    break;
                case "timespan":
                    return "TIME";
                case "datetime":
                    return "SECONDDATE";
                case "boolean":
                case "bool":
                    return "BOOLEAN";
                case "byte[]":
                    return "VARBINARY";
                default:
                    // Any other type, for example Guid, becomes VARCHAR(500).
                    return "VARCHAR(" + DefaultMaxColumnLength + ")";
            }

            
            // With AutoFixLength 2000, a MaxLength of 4000 gives TEXT. A MaxLength of 100, or any
            // length when no options are passed, gives NVARCHAR(length).
            if (options != null && column.MaxLength > options.AutoFixLength)
            {
                return $"TEXT";
            }

            return "NVARCHAR(" + column.MaxLength + ")";
        }

        public string GetInsertFormatValue(object value) 
        {
            string doubleTransfer = "'";
            // Both null and DBNull become an unquoted null.
            if (value == null) { return "null"; }
            if (value.GetType().IsNumber()) { return value.ToString(); }
            switch (value.GetType().ToString()) {
                case "System.String":
                    // Embedded quotes are doubled, so O'Neil becomes 'O''Neil'.
                    return $"{doubleTransfer}{value.ToString().Replace("'", "''")}{doubleTransfer}";
                case "System.DateTime":
                    // Only the date part is written; the time of day is dropped.
                    return $"{doubleTransfer}{(DateTime)value:yyyy-MM-dd}{doubleTransfer}";
                case "System.TimeSpan":
                    // Only the hours, minutes and seconds components are written; the days
                    // component of the span is not included.
                    return $"{doubleTransfer}{(TimeSpan)value:hh\\:mm\\:ss}{doubleTransfer}";
                case "System.Boolean":
                    // Written unquoted as True or False.
                    return value.ToString();
                case "System.DBNull":
                    return "null";
                default:
                    return value.ToString();
            }
        }

        public override int GetExecuteSqlDefaultParamType()
        {
            // The HANA enum value is returned as a plain int.
            return (int)HanaDbType.NVarChar;
        }

        public override Dictionary<string, int> GetExecuteSqlParamTypes()
        {
            // These twelve HANA types are the ones offered for SQL parameters, and LoadDbTypes
            // builds the returned name-to-number map from them.
            var types = new List<HanaDbType>()
            {
                HanaDbType.BigInt, HanaDbType.Binary, HanaDbType.Date, HanaDbType.Decimal, HanaDbType.Double,HanaDbType.Int,
                HanaDbType.Integer,HanaDbType.NChar, HanaDbType.NVarChar, HanaDbType.SmallDecimal, HanaDbType.SmallInt, HanaDbType.VarChar
            };

            return LoadDbTypes(types);
        }
    }

}
