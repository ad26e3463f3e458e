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

    public class FgcTranslateInfo : ITranslateInfo
    {
        public string Prefix { get; set; } = "";
        public string Suffix { get; set; } = "";
        public string Separator { get; set; } = "";
        public List<string> Args { get; set; } = new List<string>();
        public bool UsingOriginalFunctionInOdbc { get; set; }

        public override string ToString() => Prefix + string.Join(Separator, Args) + Suffix;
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
        public string ColumnName { get; set; }
        public string DataType { get; set; }
        public Type Type { get; set; }
    }

    public class FgcAutoGenreatedIDInfo { }

    public delegate string IDSqlStringHandler(string idColumnStr, string tableName, string fieldName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo);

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
        ITranslateInfo DefaultTranslateCalcIfFunction(IList<FgcSyntaxNode> expressionList);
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
        IDSqlStringHandler GetNeverModeSqlString { get; set; }
        IDSqlStringHandler GetReusingModeSqlString { get; set; }
        IAutoIDGeneratorDataBaseHelper DatabaseHelper { get; }
        string GetWherePartToMatchID(string fieldName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo);
    }

    /// <summary>Plain auto-ID context: rows keep the IDs the database generates; the ID queries the
    /// wrappers register are held for the host.</summary>
    public class AutoIDGeneratorContext : IAutoIDGeneratorContext, IAutoIDGenerator
    {
        public IAutoIDGenerator CreateIAutoIDGenerator() => this;
        public IDSqlStringHandler GetNeverModeSqlString { get; set; }
        public IDSqlStringHandler GetReusingModeSqlString { get; set; }
        public IAutoIDGeneratorDataBaseHelper DatabaseHelper { get; set; }
        public string GetWherePartToMatchID(string fieldName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo) => "";

        public void UpdateDataRowWithAutoGeneratedID(string tableName, string tableSchema, DataRow row, Dictionary<string, FgcAutoGenreatedIDInfo> autoGenreatedIDInfos) { }
    }

    public delegate string BuildTopStringHandler(TopSqlConditionBase topCondition, OffsetSqlCondition offsetCondition, List<DbParameter> parameterList);

    public interface ISqlStringBuilderContext
    {
        Func<FgcSqlSelectStrings, string> CombineSelectString { get; set; }
        BuildTopStringHandler BuildTopString { get; set; }
    }

    public class SqlStringBuilderContext : ISqlStringBuilderContext
    {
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
