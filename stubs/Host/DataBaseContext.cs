// Stand-in for the host's SDK: the contexts the host hands to a database wrapper (formula-to-SQL
// translation, select assembly, auto IDs) and the formula syntax they carry. The host's formula
// engine is not rebuilt: the contexts are plain holders of the delegates the wrappers register,
// with plain default bodies.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace GrapeCity.Forguncy.DataBaseApi
{
    /// <summary>One node of a parsed formula; Text is its SQL once translated.</summary>
    public class FgcSyntaxNode
    {
        public string Text { get; set; }
        public override string ToString() => Text;
    }

    public interface ITranslateInfo
    {
        string Prefix { get; }
        string Suffix { get; }
        string Separator { get; }
        List<string> Args { get; }
        bool UsingOriginalFunctionInOdbc { get; set; }
    }

    /// <summary>A function call as translated: prefix, arguments joined by the separator (a comma
    /// when unset), and the suffix (a closing parenthesis when unset).</summary>
    public class FgcTranslateInfo : ITranslateInfo
    {
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public string Separator { get; set; }
        public List<string> Args { get; set; } = new List<string>();
        public bool UsingOriginalFunctionInOdbc { get; set; }

        public override string ToString() => Prefix + string.Join(Separator ?? ",", Args ?? new List<string>()) + (Suffix ?? ")");
    }

    public class FgcRelation
    {
        public string ForeignTable { get; set; }
        public string ForeignColumn { get; set; }
        public string PrimaryColumn { get; set; }
    }

    public class ResultSqlStringInfo
    {
        public int LayerIndex { get; set; }
        public string AggregateFunction { get; set; }
        public string TableSchema { get; set; }
        public string TableAlies { get; set; }
        public FgcRelation MainRelation { get; set; }
    }

    public delegate ITranslateInfo TranslateFunction(IList<FgcSyntaxNode> expressionList);

    public static class DBTranslateHelper
    {
        /// <summary>Registers each public method of the translator whose name is a custom function.</summary>
        public static void VisitCustomTranslateFunctions<T>(Dictionary<string, TranslateFunction> functions, T translator)
        {
            if (functions == null) return;
            foreach (var name in functions.Keys.ToList())
            {
                var method = typeof(T).GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
                if (method != null)
                {
                    functions[name] = (TranslateFunction)Delegate.CreateDelegate(typeof(TranslateFunction), translator, method);
                }
            }
        }
    }
}

namespace GrapeCity.Forguncy.DataBaseApi.Context
{
    public interface IDataAccessContext { }

    public class ColumnInfo
    {
        public ColumnInfo()
        {
        }

        public ColumnInfo(string dataType, int? columnSize)
        {
            DataType = dataType;
            ColumnSize = columnSize;
        }

        public int? ColumnSize { get; set; }
        public string ColumnName { get; set; }
        public string DataType { get; set; }
        public Type Type { get; set; }
    }

    /// <summary>How an auto-generated text ID is formed: prefix, number of the given length, suffix.</summary>
    public class FgcAutoGenreatedIDInfo
    {
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public int IdStrLength { get; set; }
        public object Setting { get; set; }
    }

    /// <summary>A table the host links to; the auto-ID queries read it.</summary>
    public class LinkedTableInfo
    {
        public string TableName { get; set; }
        public string TableSchema { get; set; }
    }

    public interface ISqlTranslatorContext
    {
        string TrueSQLString { get; set; }
        string FalseSQLString { get; set; }
        TranslateFunction TranslateCalcConcatenateFunction { get; set; }
        TranslateFunction TranslateCalcFindFunction { get; set; }
        TranslateFunction TranslateCalcDateDifFunction { get; set; }
        TranslateFunction TranslateCalcYearFunction { get; set; }
        TranslateFunction TranslateCalcMonthFunction { get; set; }
        TranslateFunction TranslateCalcDayFunction { get; set; }
        TranslateFunction TranslateCalcQuarterFunction { get; set; }
        TranslateFunction TranslateCalcLeftFunction { get; set; }
        TranslateFunction TranslateCalcRightFunction { get; set; }
        TranslateFunction TranslateCalcNowFunction { get; set; }
        TranslateFunction TranslateCalcMidFunction { get; set; }
        TranslateFunction TranslateCalcAtan2Function { get; set; }
        TranslateFunction TranslateCalcIfFunction { get; set; }
        Func<IDBUtilities, IDataAccessContext, ResultSqlStringInfo, string> GetResultSqlString { get; set; }
        Dictionary<string, TranslateFunction> OtherCustomFunctions { get; }
        Dictionary<string, string> AggregationFunctionMap { get; }
        string TableAlias { get; set; }
        Func<string, string> GetDataColumnStr { get; set; }
        ITranslateInfo DefaultTranslateCalcIfFunction(IList<FgcSyntaxNode> expressionList);
        ITranslateInfo DefaultTranslateCalcIsBlankFunction(IList<FgcSyntaxNode> expressionList);
        string DefaultGetSQLFromTranslateInfo(ITranslateInfo translateInfo);
        List<string> GetTranslatedCalcExpressionList(IList<FgcSyntaxNode> expressionList);
        void AddDefaultValueToArgs(List<string> args, int index, string defaultValue);
    }

    /// <summary>Plain holder of the translation delegates; a node translates to its own text.</summary>
    public class SqlTranslatorContext : ISqlTranslatorContext
    {
        public string TrueSQLString { get; set; } = "1";
        public string FalseSQLString { get; set; } = "0";
        public TranslateFunction TranslateCalcConcatenateFunction { get; set; }
        public TranslateFunction TranslateCalcFindFunction { get; set; }
        public TranslateFunction TranslateCalcDateDifFunction { get; set; }
        public TranslateFunction TranslateCalcYearFunction { get; set; }
        public TranslateFunction TranslateCalcMonthFunction { get; set; }
        public TranslateFunction TranslateCalcDayFunction { get; set; }
        public TranslateFunction TranslateCalcQuarterFunction { get; set; }
        public TranslateFunction TranslateCalcLeftFunction { get; set; }
        public TranslateFunction TranslateCalcRightFunction { get; set; }
        public TranslateFunction TranslateCalcNowFunction { get; set; }
        public TranslateFunction TranslateCalcMidFunction { get; set; }
        public TranslateFunction TranslateCalcAtan2Function { get; set; }
        public TranslateFunction TranslateCalcIfFunction { get; set; }
        public Func<IDBUtilities, IDataAccessContext, ResultSqlStringInfo, string> GetResultSqlString { get; set; }
        public Dictionary<string, TranslateFunction> OtherCustomFunctions { get; } = new Dictionary<string, TranslateFunction>();
        public Dictionary<string, string> AggregationFunctionMap { get; } = new Dictionary<string, string>();
        public string TableAlias { get; set; }
        public Func<string, string> GetDataColumnStr { get; set; }

        public virtual ITranslateInfo DefaultTranslateCalcIsBlankFunction(IList<FgcSyntaxNode> expressionList) =>
            new FgcTranslateInfo { Prefix = "(", Args = { GetTranslatedCalcExpressionList(expressionList)[0] + " IS NULL" } };

        public virtual string DefaultGetSQLFromTranslateInfo(ITranslateInfo translateInfo) => translateInfo?.ToString();

        /// <summary>
        /// Translates one formula function the way the host's formula engine hands it to the
        /// wrapper: through the translation the wrapper registered for it, else through a custom one.
        /// </summary>
        public string TranslateFunction(string functionName, params FgcSyntaxNode[] arguments)
        {
            var property = GetType().GetProperty("TranslateCalc" + functionName + "Function");
            var translate = property?.GetValue(this) as TranslateFunction;
            if (translate == null) OtherCustomFunctions.TryGetValue(functionName, out translate);
            if (translate == null) throw new NotSupportedException(functionName);
            return DefaultGetSQLFromTranslateInfo(translate(arguments));
        }

        /// <summary>IF(condition, then, else) as a CASE expression.</summary>
        public virtual ITranslateInfo DefaultTranslateCalcIfFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = GetTranslatedCalcExpressionList(expressionList);
            AddDefaultValueToArgs(args, 2, "NULL");
            return new FgcTranslateInfo { Prefix = "CASE WHEN ", Args = { args[0], " THEN ", args[1], " ELSE ", args[2] }, Suffix = " END" };
        }

        public virtual List<string> GetTranslatedCalcExpressionList(IList<FgcSyntaxNode> expressionList) =>
            expressionList.Select(node => node?.Text).ToList();

        /// <summary>Fills a missing argument at the index with its default.</summary>
        public virtual void AddDefaultValueToArgs(List<string> args, int index, string defaultValue)
        {
            while (args.Count < index) args.Add(null);
            if (args.Count == index) args.Add(defaultValue);
        }
    }

    public interface IAutoIDGenerator
    {
        void UpdateDataRowWithAutoGeneratedID(string tableName, string tableSchema, DataRow row, Dictionary<string, FgcAutoGenreatedIDInfo> autoGenreatedIDInfos);
    }

    public interface IAutoIDGeneratorContext
    {
        IAutoIDGenerator CreateIAutoIDGenerator();
        Func<string, string, string, FgcAutoGenreatedIDInfo, ICollection<DbParameter>, ColumnInfo, string> GetNeverModeSqlString { get; set; }
        Func<string, string, string, FgcAutoGenreatedIDInfo, ICollection<DbParameter>, ColumnInfo, string> GetReusingModeSqlString { get; set; }
        Func<string, FgcAutoGenreatedIDInfo, ICollection<DbParameter>, ColumnInfo, string> GetWherePartToMatchID { get; set; }
        Func<LinkedTableInfo, string, FgcAutoGenreatedIDInfo, ICollection<DbParameter>, string> GenerateSqlString { get; set; }
        Func<string> GetMidFunctionName { get; set; }
        Func<LinkedTableInfo, string, string, bool> IsValueExists { get; set; }
        IAutoIDGeneratorDataBaseHelper DatabaseHelper { get; }
        string GetIDColumnString(FgcAutoGenreatedIDInfo info);
        string GetWildcardString(FgcAutoGenreatedIDInfo info);
        string DefaultGetWherePartToMatchID(string columnName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo);
        string DefaultGenerateSqlString(LinkedTableInfo tableInfo, string columnName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters);
    }

    /// <summary>Plain auto-ID context: rows keep the IDs the database generates; the ID queries the
    /// wrappers register are held for the host.</summary>
    public class AutoIDGeneratorContext : IAutoIDGeneratorContext, IAutoIDGenerator
    {
        public IAutoIDGenerator CreateIAutoIDGenerator() => this;
        public Func<string, string, string, FgcAutoGenreatedIDInfo, ICollection<DbParameter>, ColumnInfo, string> GetNeverModeSqlString { get; set; }
        public Func<string, string, string, FgcAutoGenreatedIDInfo, ICollection<DbParameter>, ColumnInfo, string> GetReusingModeSqlString { get; set; }
        public Func<string, FgcAutoGenreatedIDInfo, ICollection<DbParameter>, ColumnInfo, string> GetWherePartToMatchID { get; set; }
        public Func<LinkedTableInfo, string, FgcAutoGenreatedIDInfo, ICollection<DbParameter>, string> GenerateSqlString { get; set; }
        public Func<string> GetMidFunctionName { get; set; }
        public Func<LinkedTableInfo, string, string, bool> IsValueExists { get; set; }
        public IAutoIDGeneratorDataBaseHelper DatabaseHelper { get; set; }

        public AutoIDGeneratorContext()
        {
            GetWherePartToMatchID = DefaultGetWherePartToMatchID;
            GenerateSqlString = DefaultGenerateSqlString;
            GetMidFunctionName = () => "SUBSTRING";
        }

        /// <summary>The wildcard the host matches an ID's number with; none here, so IDs match by length.</summary>
        public virtual string GetWildcardString(FgcAutoGenreatedIDInfo info) => "";

        /// <summary>The number part of the ID column: the text between its prefix and suffix.</summary>
        public virtual string GetIDColumnString(FgcAutoGenreatedIDInfo info) =>
            $"{GetMidFunctionName()}(@column, {(info?.Prefix?.Length ?? 0) + 1}, {info?.IdStrLength ?? 0})";

        /// <summary>IDs that start with the prefix and end with the suffix.</summary>
        public virtual string DefaultGetWherePartToMatchID(string columnName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo) =>
            $"where {columnName} like '{info?.Prefix}%{info?.Suffix}'";

        /// <summary>The query for the next ID, through the wrapper's own reuse-mode SQL.</summary>
        public virtual string DefaultGenerateSqlString(LinkedTableInfo tableInfo, string columnName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters) =>
            GetReusingModeSqlString?.Invoke(GetIDColumnString(info).Replace("@column", columnName), tableInfo?.TableName, columnName, info, parameters, null);

        public void UpdateDataRowWithAutoGeneratedID(string tableName, string tableSchema, DataRow row, Dictionary<string, FgcAutoGenreatedIDInfo> autoGenreatedIDInfos) { }
    }

    public delegate string BuildTopStringHandler(TopSqlConditionBase topCondition, OffsetSqlCondition offsetCondition, List<DbParameter> parameterList);

    public interface ISqlStringBuilderContext
    {
        string ConnectionString { get; }
        IQuoteIdentifier QuoteIdentifierProvider { get; set; }
        Func<bool> ShouldDistinctParameters { get; set; }
        Func<FgcSqlSelectStrings, string> CombineSelectString { get; set; }
        BuildTopStringHandler BuildTopString { get; set; }
    }

    /// <summary>Plain holder of the select-building hooks a wrapper registers.</summary>
    public class SqlStringBuilderContext : ISqlStringBuilderContext
    {
        public string ConnectionString { get; set; }
        public IQuoteIdentifier QuoteIdentifierProvider { get; set; }
        public Func<bool> ShouldDistinctParameters { get; set; }
        public Func<FgcSqlSelectStrings, string> CombineSelectString { get; set; }
        public BuildTopStringHandler BuildTopString { get; set; }
    }
}

namespace ForguncyDataAccess
{
    using GrapeCity.Forguncy.DataBaseApi.Context;

    public abstract class SqlStringBuilderBase
    {
        protected SqlStringBuilderBase(ISqlStringBuilderContext context) { }
    }
}
