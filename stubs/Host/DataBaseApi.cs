// Stand-in for the host's SDK: the data-access side that the database wrappers build on. The
// definitions, options and enums the wrappers read, the utilities base class with its quoting
// rules, and the wrapper interfaces. Written from what the wrappers call; plain bodies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi.Context;

namespace GrapeCity.Forguncy.DataBaseApi
{
    [Flags]
    public enum CreateObjectOption
    {
        None = 0,
        Default = None,
        CreateTableIfNotExists = 1,
        CreateIndexIfNotExists = 2,
        ThrowErrorWithNewNameIfNameConflict = 4,
        OrReplace = 8,
        Replace = OrReplace,
        Temporary = 16,
        DropFirst = 32,
        CREATE_WITH_FKEY = 64,
        CREATE_INDEXES = 128,
    }

    public enum ColumnUpdateType
    {
        DefaultValue,
        Default = DefaultValue,
        Unique,
        UniqueData = Unique,
        Required,
        Require = Required,
        RequireData = Required,
        Nullable,
        AutoIncrement,
    }

    /// <summary>The kind of database object a CREATE statement makes; the name is the SQL keyword.</summary>
    public enum ObjectType
    {
        Table,
        View,
        Trigger,
        Sequence,
        Procedure,
        Index,
    }

    public enum TriggerType
    {
        Before,
        After,
        InsteadOf,
    }

    /// <summary>The statement a trigger fires on; the name is the SQL keyword.</summary>
    public enum OperatingType
    {
        INSERT,
        UPDATE,
        DELETE,
    }

    public enum FgcOperatorKind
    {
        Add,
        Subtract,
        Multiply,
        Divide,
        Concatenate,
        Equal,
        NotEqual,
        Less,
        LessOrEqual,
        Greater,
        GreaterOrEqual,
    }

    [Flags]
    public enum ColumnPropertyType
    {
        None = 0,
        Name = 1,
        DBType = 2,
        Require = 4,
        IsUnique = 8,
        DefaultValue = 16,
        AutoIncrement = 32,
        ColumnName = Name,
        UName = Name,
        DataType = DBType,
        Type = DBType,
        UType = DBType,
        NullableConstraint = Require,
        URequire = Require,
        UniqueConstraint = IsUnique,
        UIsUnique = IsUnique,
        UQConstraint = IsUnique,
        UDefaultValue = DefaultValue,
    }

    public class FgcCreateTableOptions
    {
        public bool AutoCreateID { get; set; }
        public bool AutoCreateConcurrenceControlColumn { get; set; }
        public bool AutoCreateUpdateHelpColumn { get; set; }
        public int AutoFixLength { get; set; } = 4000;
    }

    public class FgcColumnDefine
    {
        public string Name { get; set; }
        public string DBType { get; set; }
        public bool Require { get; set; }
        public bool IsUnique { get; set; }
        public object DefaultValue { get; set; }
        public bool AutoIncrement { get; set; }
        public long AutoIncrementSeed { get; set; } = 1;
        public long AutoIncrementStep { get; set; } = 1;
        public bool IsPrimaryKey { get; set; }
        public List<string> UQConstraintNames { get; set; }
        /// <summary>The names of the column's default-value constraints.</summary>
        public List<string> DKConstraintNames { get; set; }

        /// <summary>The properties whose values differ from the other definition.</summary>
        public ColumnPropertyType PropertyDiff(FgcColumnDefine other)
        {
            var diff = ColumnPropertyType.None;
            if (Name != other.Name) diff |= ColumnPropertyType.Name;
            if (DBType != other.DBType) diff |= ColumnPropertyType.DBType;
            if (Require != other.Require) diff |= ColumnPropertyType.Require;
            if (IsUnique != other.IsUnique) diff |= ColumnPropertyType.IsUnique;
            if (!Equals(DefaultValue?.ToString(), other.DefaultValue?.ToString())) diff |= ColumnPropertyType.DefaultValue;
            if (AutoIncrement != other.AutoIncrement) diff |= ColumnPropertyType.AutoIncrement;
            return diff;
        }
    }

    public class FgcPrimaryKeyDefine
    {
        public string Name { get; set; }
        public List<string> PrimaryKeys { get; set; } = new List<string>();
        public List<string> PKConstraintNames { get; set; }

        public bool PropertyEquals(FgcPrimaryKeyDefine other) =>
            other != null && (PrimaryKeys ?? new List<string>()).SequenceEqual(other.PrimaryKeys ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
    }

    public class FgcRelationInfo
    {
        public string FKTable { get; set; }
        public string FKColumn { get; set; }
        public string FKTableSchema { get; set; }
        public string ConstraintName { get; set; }
        public string PKTable { get; set; }
        public string PKColumn { get; set; }
        public string PKTableSchema { get; set; }
        public string UpdateRule { get; set; }
        public string DeleteRule { get; set; }
    }

    public class TableForeignKeyInfo { }

    public class DBTableIndex
    {
        public string Name { get; set; }
        public List<DBIndexColumn> Columns { get; set; } = new List<DBIndexColumn>();
    }

    public class FgcParameterInfo
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        public int Sequence { get; set; }
        public ParameterDirection ParDirection { get; set; }
    }

    public class FgcStoredProcedureInfo
    {
        public string Name { get; set; }
        public string Schema { get; set; }
        public string NameWithSchema { get; set; }
        public string SpecificName { get; set; }
        public string DisplayName { get; set; }
        public List<FgcParameterInfo> Parameters { get; set; } = new List<FgcParameterInfo>();
    }

    public interface IStoredProcedureParameter
    {
        string Name { get; }
        string DataType { get; }
        object Value { get; }
        ParameterDirection Direction { get; }
    }

    public class FgcStoredProcedureParameter : IStoredProcedureParameter, ICloneable
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        public object Value { get; set; }
        public int Sequence { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public object Clone() => MemberwiseClone();
    }

    public interface IStoredProcedureResult
    {
        DataTable Result { get; }
        FgcStoredProcedureParameter[] Parameters { get; }
    }

    public class FgcStoredProcedureResult : IStoredProcedureResult
    {
        public DataTable Result { get; set; }
        public FgcStoredProcedureParameter[] Parameters { get; set; }
    }

    public class DatabaseHandleResult
    {
        public string Sql { get; set; }
        public string Message { get; set; }
        public override string ToString() => Sql;
    }


    public class FgcDbException : Exception
    {
        public FgcDbException(string message) : base(message) { }
    }


    public interface IDBUtilities
    {
        string TableAliasKeyWord { get; }
        string PreIdentifier { get; }
        string EndIdentifier { get; }
        string GetWrapperFullName(string objectName, string schema = null);
        string GetObjectNameWithSeparator(string objectName);
    }

    /// <summary>
    /// Quoting and naming rules of one database; each wrapper's subclass sets its own quotes.
    /// </summary>
    public abstract class DBUtilities : IDBUtilities
    {
        public virtual string TableAliasKeyWord => "AS";
        public virtual string PreIdentifier => "\"";
        public virtual string EndIdentifier => "\"";
        public virtual string ParameterSymbol => "@";
        public virtual string DbParameterNamePrefix => "@p";
        public virtual bool DbParameterNameWithSymbol => true;
        public virtual bool IsProcessTableConvertHide => false;
        public virtual bool IsNeedRestartServerAfterStoredProcedureInfoChangedInDataBase => false;
        public virtual bool IsAutoDisableTrigger => false;
        public virtual bool IsSupportCreateProcess => true;
        public virtual bool IsRowVersionSupportTimeStamp => true;
        public virtual bool IsNeedSetRowVersionInDesigner => true;
        public virtual bool IsTopQueryDisabled => false;
        public virtual bool IsUserSetColumnPrimaryKey => false;
        public virtual bool IsDatabaseConnectedByOdbcDriver => false;
        public virtual bool IsSupportCreateListViewStatusCacheTable => true;
        public virtual bool IsNeedWorkFlowHistoryID => false;
        public virtual bool IsNeedWorkFlowTableIDColumnIsString => false;
        public virtual bool IsOnlyShowCurrentUserTableWhenImportDatabase => false;
        public virtual bool IsEmptyTreatedAsNull => false;
        /// <summary>A new ID for a workflow history row, where the database does not make one.</summary>
        public virtual object GetWorkFlowHistoryID() => null;
        public virtual int MaxUserInfoTableNameLength => 64;
        public virtual bool IsVarCharDataTypeSupportMax => false;
        public virtual bool IsUniqueDataTypeSupportSetLength => true;
        public virtual bool IsStoredProcedureSupportReturningValue => false;
        public virtual bool IsTableSupportOldWorkflow => true;
        /// <summary>The column name a value names, as the database spells it.</summary>
        public virtual string GetColumnNameAction(string columnValue) => columnValue;
        public virtual bool ConvertProcessTableToLowerCase => false;
        public virtual bool IsAddTableSchemaWhenConvertTableOrView => false;
        public virtual bool IsStoredProcedureSupportReturnSet => false;
        public virtual bool IsTableSchemaSameWithConnectedTableInSQLTemplate => false;
        public virtual string GetDisableTriggerSQL(string tableName) => null;
        public virtual string GetEnableTriggerSQL(string tableName) => null;
        public virtual string GetJoinColumnNames(IList<string> viewCol) => string.Join(",", viewCol.Select(GetObjectNameWithSeparator));

        protected string FixDoubleQuotation(string name) => name?.Replace("\"", "\"\"");

        public virtual string GetObjectNameWithSeparator(string objectName) =>
            PreIdentifier + objectName?.Replace(EndIdentifier, EndIdentifier + EndIdentifier) + EndIdentifier;

        public virtual string GetWrapperFullName(string objectName, string schema = null) =>
            string.IsNullOrEmpty(schema) ? GetObjectNameWithSeparator(objectName) : GetObjectNameWithSeparator(schema) + "." + GetObjectNameWithSeparator(objectName);

        public virtual string GetDbParameterName(int index) => DbParameterNamePrefix + index;

        public virtual string GetDefaultCreateViewSql() => "SELECT * FROM {0}";

        public virtual int GetExecuteSqlDefaultParamType() => 0;

        public virtual Dictionary<string, int> GetExecuteSqlParamTypes() => new Dictionary<string, int>();

        protected Dictionary<string, int> LoadDbTypes<T>(IEnumerable<T> types) where T : Enum =>
            types.GroupBy(t => t.ToString()).ToDictionary(g => g.Key, g => Convert.ToInt32(g.First()));

        public virtual bool IsTimeStampColumnType(string columnType) => columnType?.StartsWith("TIMESTAMP", StringComparison.OrdinalIgnoreCase) == true;

        public virtual bool IsCurrentTimeStampDefaultValue(string defaultValue)
        {
            var text = defaultValue?.Trim().ToLowerInvariant() ?? "";
            return text.StartsWith("current_timestamp") || text == "now()";
        }

        /// <summary>The length that a link column's properties carry ("max" for unbounded).</summary>
        public virtual string GetLinkColumnLength(Hashtable props) => props?["Length"]?.ToString();

        /// <summary>The row's values by column name, leaving out auto-increment and unset columns.</summary>
        public virtual Dictionary<string, object> GetRowValue(DataRow row, DataTable table)
        {
            var values = new Dictionary<string, object>();
            foreach (DataColumn column in table.Columns)
            {
                if (column.AutoIncrement || row.IsNull(column)) continue;
                values[column.ColumnName] = row[column];
            }
            return values;
        }
    }

    /// <summary>Which column changes a database allows; each wrapper overrides its rules.</summary>
    public abstract class DbAbilitySupport
    {
        public virtual bool IsColumnSupportChangeDefaultValue(string columnType, object defaultValue, Hashtable props) => true;
        public virtual bool IsColumnSupportUnique(string columnType, Hashtable props) => true;
        public virtual bool IsInvalidDataColumnType(string columnType) => false;
        public virtual bool IsColumnSupportChangeLength(string columnType, string columnCharLength, Hashtable props) => true;
        public virtual bool IsColumnSupportRequired(string columnType, Hashtable props) => true;
        public virtual bool IsDbTypeSupportAggregate(string dbType) => true;
        public virtual bool IsSupportInsertColumn => true;
        public virtual bool IsSupportRowVersionColumn => true;
        public virtual bool IsSupportCreateTable => true;
        public virtual bool IsSupportRenameTable => true;
        public virtual bool IsSupportCreateView => true;
        public virtual bool IsSupportDropView => true;
        public virtual bool IsSupportRenameView => true;
        public virtual bool IsSupportCreateColumn => true;
        public virtual bool IsSupportDropColumn => true;
        public virtual bool IsSupportRenameColumn => true;
        public virtual bool IsSupportChangeColumnRequired => true;
        public virtual bool IsSupportChangeColumnUnique => true;
        public virtual bool IsSupportChangeColumnDefaultValue => true;
        public virtual bool IsSupportChangeColumnDataType => true;
        public virtual bool IsSupportChangeColumnLength => true;
        public virtual bool IsSupportEditLinkedTable => true;
        public virtual bool IsSupportEditLinkedTableData => true;
        public virtual bool IsSupportEditLinkedView => true;
        public virtual bool IsSupportCallStoredProcedure => true;
        public virtual bool IsSupportExecuteSqlCommand => true;
        public virtual bool IsSupportConvertBuiltinTables => true;
        public virtual bool IsTransactionSupportDDL => false;
    }

    public interface IMigrateSqlBuilderBase
    {
        IEnumerable<string> GetCreateTableSql(string destSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine);
        IEnumerable<string> GetRenameTableSql(string destSchema, string oldTableName, string newTableName);
        IEnumerable<string> GetCreateColumnSql(string destSchema, string tableName, FgcColumnDefine columnDefine);
        IEnumerable<string> GetMigrateColumnSql(string destSchema, string tableName, FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine);
        IEnumerable<string> GetAddPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey);
        IEnumerable<string> GetDropPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey);
        IEnumerable<string> GetCreateViewSql(string destSchema, string viewName, string createSql);
        IEnumerable<string> GetMigrateViewSql(string destSchema, string oldViewName, string newViewName, string createSql);
        IEnumerable<string> GetCreateStoredProcedureSql(string destSchema, string storedProcedureName, string createDefinition);
        IEnumerable<string> GetMigrateStoredProcedureSql(string destSchema, string oldStoredProcedureName, string newStoredProcedureName, string createDefinition);
    }

    public interface IFormulaSqlTranslator { }

    /// <summary>Quotes a name the way the database expects.</summary>
    public interface IQuoteIdentifier
    {
        string QuoteIdentifier(string originalString);
    }

    public interface ISupportLog
    {
        List<DatabaseHandleResult> Logs { get; set; }
    }

    public interface IDataBaseWrapper : IDisposable
    {
        string DatabaseWrapperType { get; }
        string DataProviderName { get; }
        DataBasePluginConfig DataBaseConfigContext { get; set; }
        string LanguageContext { get; set; }
        ISqlTranslatorContext SqlTranslatorContext { get; set; }
    }

    public interface ITableBasicEditable { }

    public interface ITableSchemaEditable { }

    public interface ISupportAddRowVersionColumn
    {
        void AddRowVersionColumn(string tableSchema, string tableName, string columnName, Type type);
    }

    public interface ITableExtensionMethod { }

    public interface IUTSupport { }

    public interface IAutoIDGeneratorDataBaseHelper
    {
        string TableAliasKeyWord { get; }
        string GetTableNameString(string tableName, string tableSchema);
        string GetFieldNameString(string fieldName);
        string CreateParameter(object value, ICollection<DbParameter> parameters, ColumnInfo columnInfo);
        ColumnInfo GetColumnInfoFromDb(string tableSchema, string tableName, string columnName);
    }

    public interface IBuiltInDataBaseMethod { }

    public class DataBasePluginConfig
    {
        public Dictionary<string, string> Settings { get; set; } = new Dictionary<string, string>();
    }
}

namespace GrapeCity.Forguncy.DataBaseApi.Exceptions
{
    // The host's database exceptions namespace; FgcDbException stands in DataBaseApi, where the
    // wrappers without this using line read it.
    internal static class NamespaceAnchor { }
}

namespace ForguncyCoreUtilities
{
    // Some wrappers name the host's naming rules by this namespace, others by DataBaseApi.
    public static class FgcDBNameManager
    {
        public const string UpdateHelpColumnTableIndexName = "FGC_UpdateHelp_Index";
        public const string UpdateHelpColumnName = "FGC_UpdateHelp";
    }
}

namespace GrapeCity.Forguncy.DataBaseApi.Subqueries.Model
{
    // The host's sub-query model namespace, opened by the translators' using lines.
    internal static class NamespaceAnchor { }
}

namespace GrapeCity.Forguncy.DataBaseApi.SqlBuilders
{
    // The host's SQL builder namespace, opened by the migrate builders' using lines.
    internal static class NamespaceAnchor { }
}

namespace ForguncyDataAccess
{
    /// <summary>A column a select reads: its table and name.</summary>
    public class BindingInfo
    {
        public string TableName { get; set; }
        public string ColumnName { get; set; }
    }

    /// <summary>A column read through a CASE WHEN condition.</summary>
    public class BindingInfoWithCondition : BindingInfo
    {
        public ISqlCondition CaseWhenCondition { get; set; }
    }

    /// <summary>A WHERE condition: a leaf compares a column with a value, a group holds others.</summary>
    public interface ISqlCondition
    {
        IEnumerable<ISqlCondition> EnumChildrenConditions();
    }

    public class SqlConditionBase : ISqlCondition
    {
        public string ColumnName { get; set; }
        public object Value { get; set; }
        public virtual IEnumerable<ISqlCondition> EnumChildrenConditions() { yield return this; }
    }

    /// <summary>A text comparison of a column with a value.</summary>
    public class TextCESqlCondition : SqlConditionBase
    {
        public TextCompareType CompareType { get; set; }
    }

    public class GroupSqlCondition : ISqlCondition
    {
        public List<ISqlCondition> Conditions { get; set; } = new List<ISqlCondition>();
        public IEnumerable<ISqlCondition> EnumChildrenConditions() => Conditions.SelectMany(c => c.EnumChildrenConditions());
    }

    /// <summary>What a select is built from: the table, its columns, the condition and paging.</summary>
    public class FgcSqlConditions
    {
        public string TableName { get; set; }
        public List<BindingInfo> BindingInfos { get; set; } = new List<BindingInfo>();
        public ISqlCondition SqlCondition { get; set; }
        public TopSqlConditionBase TopCondition { get; set; }
        public OffsetSqlCondition OffsetCondition { get; set; }
        public OrderBySqlCondition OrderByCondition { get; set; }
    }

    public class OrderByItem
    {
        public string ColumnName { get; set; }
        public bool IsDescending { get; set; }
    }

    public class OrderBySqlCondition
    {
        public List<OrderByItem> Items { get; set; } = new List<OrderByItem>();
    }

    public enum TextCompareType
    {
        Equal,
        NotEqual,
        StartWith,
        NotStartWith,
        EndWith,
        NotEndWith,
        Contains,
        NotContains,
        Like,
    }

    public class FgcSqlSelectStrings
    {
        public OffsetSqlCondition OffsetCondition { get; set; }
        public string RowNumberColumnAsName { get; set; }
        public string OriginalSelectString { get; set; }
        public string WhereString { get; set; }
        public string GroupByString { get; set; }
        public string OrderByString { get; set; }
        public string TopString { get; set; }
    }

    public class TopSqlConditionBase
    {
        public int TopCount { get; set; }
    }

    public class OffsetSqlCondition
    {
        public int Offset { get; set; }
    }
}
