/*
 * Translates Forguncy calculation functions into SQL for ODBC data sources. The constructor always
 * stores the quote provider. When a translator context is given, it also sets boolean literals to
 * 1 and 0, maps the LIST aggregate to string_agg, points the context's per-function delegates at
 * the methods here, and has DBTranslateHelper register further custom translations. Each translate
 * method turns the argument syntax nodes into SQL strings through the context and returns a
 * prefix, separator and argument list. GetSQLFromTranslateInfo renders such an info through the
 * context and wraps it in the ODBC {FN ...} scalar escape unless the info asks to keep the native
 * function.
 */
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.DataBaseApi.Subqueries.Model;
using OdbcWrapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OdbcDbWrapper
{
    public class OdbcTranslator
    {
        private ISqlTranslatorContext _sqlTranslator;
        private OdbcQuoteIdentifier _odbcQuoteIdentifier;

        public OdbcTranslator(ISqlTranslatorContext sqlTranslator, OdbcQuoteIdentifier odbcQuoteIdentifier)
        {
            _odbcQuoteIdentifier = odbcQuoteIdentifier;
            // Without a context, only the quote provider is kept and none of the hooks below are
            // installed.
            if (sqlTranslator == null)
                return;
            _sqlTranslator = sqlTranslator;

            //bool类型为true，则为1，否则为0
            _sqlTranslator.TrueSQLString = "1";
            _sqlTranslator.FalseSQLString = "0";
            
            // LIST joins the values with commas after casting the argument to varchar(max).
            _sqlTranslator.AggregationFunctionMap["LIST"] = "string_agg(cast({0} as varchar(max)), ',')";

            _sqlTranslator.TranslateCalcConcatenateFunction = TranslateCalcConcatenateFunction;
            _sqlTranslator.TranslateCalcFindFunction = TranslateCalcFindFunction;
            _sqlTranslator.TranslateCalcDateDifFunction = TranslateCalcDateDifFunction;

            //OVERRIDE: 重写这些函数的翻译方法，因为Forguncy的函数比较与众不同。
            _sqlTranslator.TranslateCalcYearFunction = TranslateCalcYearFunction;
            _sqlTranslator.TranslateCalcMonthFunction = TranslateCalcMonthFunction;
            _sqlTranslator.TranslateCalcDayFunction = TranslateCalcDayFunction;
            _sqlTranslator.TranslateCalcQuarterFunction = TranslateCalcQuarterFunction;
            _sqlTranslator.TranslateCalcLeftFunction = TranslateCalcLeftFunction;
            _sqlTranslator.TranslateCalcRightFunction = TranslateCalcRightFunction;
            _sqlTranslator.TranslateCalcNowFunction = TranslateCalcNowFunction;
            _sqlTranslator.TranslateCalcMidFunction = TranslateCalcMidFunction;

            _sqlTranslator.TranslateCalcAtan2Function = TranslateCalcAtan2Function;
            _sqlTranslator.GetDataColumnStr = GetDataColumnStr;

            //新函数的翻译需要放到这里定义。
            DBTranslateHelper.VisitCustomTranslateFunctions(_sqlTranslator.OtherCustomFunctions, this);
        }

        /// <summary>
        /// CONCAT is built as nested two-argument calls. With four arguments a, b, c and d, count
        /// is 3: the first step gives CONCAT(a,b), the loop runs once for i = 2 to fold in c, and
        /// the returned info pairs that result with d. In outline this gives
        /// CONCAT(CONCAT(CONCAT(a,b),c),d). With three arguments the loop does not run, and with
        /// two or fewer the list is passed on as it is. Inner calls are rendered to text through
        /// GetSQLFromTranslateInfo and get the same escape handling as any other info.
        /// </summary>
        public ITranslateInfo TranslateCalcConcatenateFunction(IList<FgcSyntaxNode> expressionList)
        {
            var list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            if (list.Count > 2)
            {
                var translateInfo = new FgcTranslateInfo
                {
                    Prefix = "CONCAT(",
                    Separator = ",",
                    Args = list.Take(2).ToList()
                };
                var sql1 = GetSQLFromTranslateInfo(translateInfo);

                // count is the index of the last argument, which the returned info appends after
                // the loop.
                var count = list.Count - 1;
                for (int i = 2; i < count; i++)
                {
                    translateInfo = new FgcTranslateInfo
                    {
                        Prefix = "CONCAT(",
                        Separator = ",",
                        Args = new List<string>() { sql1, list[i] }
                    };
                    sql1 = GetSQLFromTranslateInfo(translateInfo);
                }

                return new FgcTranslateInfo
                {
                    Prefix = "CONCAT(",
                    Separator = ",",
                    Args = new List<string>() { sql1, list[count] }
                };
            }
            return new FgcTranslateInfo
            {
                Prefix = "CONCAT(",
                Separator = ",",
                Args = list
            };
        }

        public ITranslateInfo TranslateCalcNowFunction(IList<FgcSyntaxNode> expressionList)
        {
            // NOW takes no arguments, so any that are given are ignored.
            return new FgcTranslateInfo { Prefix = "NOW(" };
        }

        public ITranslateInfo TranslateCalcYearFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo { Prefix = "YEAR(", Args = argExpList };
        }

        public ITranslateInfo TranslateCalcMonthFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo { Prefix = "MONTH(", Args = argExpList };
        }

        public ITranslateInfo TranslateCalcDayFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // DAYOFMONTH is the ODBC scalar function for the day number.
            return new FgcTranslateInfo { Prefix = "DAYOFMONTH(", Args = argExpList };
        }

        protected ITranslateInfo TranslateCalcLenFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo { Prefix = "LENGTH (", Args = argExpList };
        }

        public ITranslateInfo TranslateCalcLeftFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Argument index 1, the character count, defaults to "1" through the context helper.
            _sqlTranslator.AddDefaultValueToArgs(argExpList, 1, "1");
            return new FgcTranslateInfo { Prefix = "LEFT (", Separator = ",", Args = argExpList };
        }

        public ITranslateInfo TranslateCalcMidFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // The arguments reach SUBSTRING in the same order they arrive.
            return new FgcTranslateInfo { Prefix = "SUBSTRING(", Separator = ",", Args = argExpList };
        }

        public ITranslateInfo TranslateCalcRightFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            _sqlTranslator.AddDefaultValueToArgs(argExpList, 1, "1");

            return new FgcTranslateInfo { Prefix = "RIGHT (", Separator = ",", Args = argExpList };
        }

        public ITranslateInfo TranslateCalcFindFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);

            return new FgcTranslateInfo { Prefix = "LOCATE (", Separator = ",", Args = argExpList };
        }

        protected ITranslateInfo TranslateCalcLowerFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo { Prefix = "LCASE (", Args = argExpList };
        }

        protected ITranslateInfo TranslateCalcUpperFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo { Prefix = "UCASE (", Args = argExpList };
        }


        /// <summary>
        /// //系统的函数定义为ATAN2（X,Y）,sqlServer是ATAN2(Y,X),因此要微调参数顺序
        /// </summary>
        public ITranslateInfo TranslateCalcAtan2Function(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            argExpList.Reverse();
            return new FgcTranslateInfo { Prefix = "ATAN2 (", Separator = ",", Args = argExpList };
        }

        public ITranslateInfo TranslateCalcDateDifFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            var type = string.Empty;
            // The third argument is the unit, compared as a quoted SQL literal after upper-casing,
            // so 'y', 'm' and 'd' also match. It becomes the ODBC interval name SQL_TSI_YEAR,
            // SQL_TSI_MONTH or SQL_TSI_DAY, and any other unit leaves the interval text empty.
            switch (argExpList[2].ToUpper())
            {
                case "'Y'":
                    type = "SQL_TSI_YEAR";
                    break;
                case "'M'":
                    type = "SQL_TSI_MONTH";
                    break;
                case "'D'":
                    type = "SQL_TSI_DAY";
                    break;
                default:
                    break;
            }
            // TIMESTAMPDIFF takes the interval first and then the first and second arguments, so
            // DATEDIF(a, b, 'M') becomes TIMESTAMPDIFF(SQL_TSI_MONTH,a,b) in outline.
            var argList = new List<string> { type, argExpList[0], argExpList[1] };
            return new FgcTranslateInfo { Prefix = "TIMESTAMPDIFF(", Separator = ",", Args = argList };
        }

        public ITranslateInfo TranslateCalcIfFunction(IList<FgcSyntaxNode> expressionList)
        {
            var info = _sqlTranslator.DefaultTranslateCalcIfFunction(expressionList);
            // This flag makes GetSQLFromTranslateInfo leave the SQL without the {FN ...} escape,
            // and IsBlank below does the same.
            info.UsingOriginalFunctionInOdbc = true;
            return info;
        }

        public ITranslateInfo TranslateCalcIsBlankFunction(IList<FgcSyntaxNode> expressionList)
        {
            var info = _sqlTranslator.DefaultTranslateCalcIsBlankFunction(expressionList);
            info.UsingOriginalFunctionInOdbc = true;
            return info;
        }

        public ITranslateInfo TranslateCalcQuarterFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argExpList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo { Prefix = "QUARTER(", Separator = ",", Args = argExpList };
        }

        protected string GetDataColumnStr(string columnName)
        {
            // With a table alias t, the result is t, a dot and the quoted column name; without an
            // alias, only the quoted name is returned.
            var result = _sqlTranslator.TableAlias;
            // The column name is quoted, with or without a table alias.
            return string.IsNullOrEmpty(result)
                ? string.Format("{0}", _odbcQuoteIdentifier.QuoteIdentifier(columnName))
                : string.Format("{0}.{1}", _sqlTranslator.TableAlias, _odbcQuoteIdentifier.QuoteIdentifier(columnName));
        }

        protected string GetSQLFromTranslateInfo(FgcTranslateInfo translateInfo)
        {
            var sql = _sqlTranslator.DefaultGetSQLFromTranslateInfo(translateInfo);
            // Only a true flag keeps the native function text.
            if (translateInfo.UsingOriginalFunctionInOdbc == true)
            {
                return sql;
            }

            // {FN ...} is the ODBC scalar function escape, which drivers map to their own
            // functions, so YEAR(x) is sent as {FN YEAR(x)} in outline.
            return "{FN " + sql + "}";
        }
    }
}
