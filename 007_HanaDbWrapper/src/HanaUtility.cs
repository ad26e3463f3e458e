/*
 * Maps formula functions and constants onto SAP HANA SQL text. HanaFormulaTranslator's constructor
 * stores the translator context and overrides its boolean literals, the LIST aggregate and a set
 * of function-translation delegates with its own methods. It then passes the instance, with the
 * context's OtherCustomFunctions, to DBTranslateHelper. Each translator receives its arguments
 * already turned into SQL through GetTranslatedCalcExpressionList. It returns an FgcTranslateInfo
 * whose Prefix, Separator, Args and Suffix describe the output, often after reordering or padding
 * the arguments. UniqueColumn is a plain pair of column and constraint names.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using ForguncyDataAccess;
using ForguncyCoreUtilities;

namespace HanaDbWrapper
{
    public class UniqueColumn
    {
        public string Colums_Name { get; set; }
        public string Constraint_Name { get; set; }
    }

    public class HanaFormulaTranslator
    {
        /// <summary>
        /// Pi as a SQL expression (arccos of -1), used by the Degrees and Pi translators.
        /// </summary>
        public const string PIStr = "ACOS(-1)";
        private ISqlTranslatorContext _sqlTranslator;

        public HanaFormulaTranslator(ISqlTranslatorContext sqlTranslator)
        {
            // With a null context nothing is registered and _sqlTranslator stays null.
            if (sqlTranslator == null)
                return;

            this._sqlTranslator = sqlTranslator;
            // Booleans are rendered through TO_BOOLEAN on 1 and 0 rather than as bare keywords.
            sqlTranslator.TrueSQLString = "TO_BOOLEAN (1)";
            sqlTranslator.FalseSQLString = "TO_BOOLEAN (0)";
            // The LIST aggregate becomes STRING_AGG with a comma separator; {0} is filled with the
            // aggregated expression.
            sqlTranslator.AggregationFunctionMap["LIST"] = "STRING_AGG({0}, ',')";
            sqlTranslator.TranslateCalcConcatenateFunction = TranslateCalcConcatenateFunction;
            sqlTranslator.TranslateCalcFindFunction = TranslateCalcFindFunction;
            sqlTranslator.TranslateCalcDateDifFunction = TranslateCalcDateDifFunction;
            sqlTranslator.TranslateCalcYearFunction = TranslateCalcYearFunction;
            sqlTranslator.TranslateCalcMonthFunction = TranslateCalcMonthFunction;
            sqlTranslator.TranslateCalcDayFunction = TranslateCalcDayFunction;
            sqlTranslator.TranslateCalcQuarterFunction = TranslateCalcQuarterFunction;
            sqlTranslator.TranslateCalcRightFunction = TranslateCalcRightFunction;
            sqlTranslator.TranslateCalcNowFunction = TranslateCalcNowFunction;
            sqlTranslator.TranslateCalcAtan2Function = TranslateCalcAtan2Function;
            sqlTranslator.GetDataColumnStr = GetDataColumnStr;
            sqlTranslator.TranslateCalcConstantExpression = TranslateCalcConstantExpression;
            // Runs after the hand-wired delegates above, handing this instance over together with
            // OtherCustomFunctions.
            DBTranslateHelper.VisitCustomTranslateFunctions<HanaFormulaTranslator>(_sqlTranslator.OtherCustomFunctions, this);
        }

        /// <summary>
        /// The name is quoted, with or without a table alias, e.g. alias t and column Qty give
        /// t."Qty".
        /// </summary>
        protected string GetDataColumnStr(string columnName)
        {
            // The name is wrapped in double quotes as given and the alias is written unchanged.
            // Quoted identifiers are case-sensitive in HANA, so the column name must match its
            // stored case.
            if (string.IsNullOrEmpty(this._sqlTranslator.TableAlias))
                return string.Format("{0}", "\"" + columnName + "\"");
            return string.Format("{0}.{1}", this._sqlTranslator.TableAlias, "\"" + columnName + "\"");
        }

        protected ITranslateInfo TranslateCalcAtan2Function(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // The translated arguments are reversed, so a formula ATAN2(a, b) is emitted with b
            // first and a second.
            source.Reverse();
            return new FgcTranslateInfo() { Prefix = "ATAN2 (", Separator = ",", Args = source };
        }

        protected ITranslateInfo TranslateCalcConcatenateFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // There is no prefix; the arguments are joined by the || operator. For example, A, B,
            // C gives A||B||C.
            return new FgcTranslateInfo()
            {
                Separator = "||",
                Args = source
            };
        }

        protected ITranslateInfo TranslateCalcDateDifFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            string str = string.Empty;
            // The unit is the third argument as translated SQL text, so it is matched as a quoted
            // literal; 'm' upper-cases to 'M'. Any other unit leaves str empty, and the prefix
            // becomes a bare "(".
            switch (source[2].ToUpper())
            {
                case "'Y'":
                    str = "YEARS_BETWEEN";
                    break;
                case "'M'":
                    str = "MONTHS_BETWEEN";
                    break;
                case "'D'":
                    str = "DAYS_BETWEEN";
                    break;
            }
            // Only the two dates are passed on and the unit is dropped. For example, DATEDIF(a, b,
            // 'm') becomes MONTHS_BETWEEN with a and b.
            List<string> stringList = new List<string>();
            stringList.Add(source[0]);
            stringList.Add(source[1]);
            return new FgcTranslateInfo()
            {
                Prefix = str + "(",
                Separator = ",",
                Args = stringList
            };
        }

        public ITranslateInfo TranslateCalcQuarterFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // HANA's QUARTER returns text ending in the quarter digit. RIGHT keeps that last
            // character and TO_INTEGER turns it into a number, so a date in March yields 1.
            return new FgcTranslateInfo()
            {
                Prefix = "TO_INTEGER(RIGHT(QUARTER(",
                Separator = ",",
                Args = source,
                Suffix = "),1))"
            };
        }

        protected ITranslateInfo TranslateCalcDayFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // A single date d gives EXTRACT(DAY FROM d); the separator matters only if more
            // arguments arrive.
            return new FgcTranslateInfo()
            {
                Prefix = "EXTRACT(DAY FROM ",
                Separator = ",",
                Args = source,
                Suffix = ")"
            };
        }

        protected ITranslateInfo TranslateCalcDegreesFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Converts radians by rewriting the first argument in place: r becomes r * 180 /
            // ACOS(-1). Prefix, separator and suffix are null, so no call wrapper is added.
            source[0] = string.Format("{0} * {1} / {2}", source[0], 180, PIStr);
            return new FgcTranslateInfo()
            {
                Prefix = null,
                Separator = null,
                Args = source,
                Suffix = null
            };
        }

        protected ITranslateInfo TranslateCalcFindFunction(
          IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // FIND(needle, haystack) becomes LOCATE(haystack,needle), because LOCATE takes the
            // searched text first.
            if (source.Count == 2)
                source.Reverse();
            // With three arguments, the first two are swapped and the start position stays third.
            // For example, FIND(n, h, 5) becomes LOCATE(h,n,5).
            if (source.Count == 3)
            {
                string str = source[2];
                source = Enumerable.ToList<string>(Enumerable.Reverse<string>(Enumerable.Take<string>((IEnumerable<string>)source, 2)));
                source.Add(str);
            }
            return new FgcTranslateInfo()
            {
                Prefix = "LOCATE(",
                Separator = ",",
                Args = source,
                Suffix = ")"
            };
        }

        protected ITranslateInfo TranslateCalcLenFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo() { Prefix = "LENGTH (", Args = source };
        }

        protected ITranslateInfo TranslateCalcLog10Function(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // 10 is inserted as the first argument, so LOG10(x) becomes LOG (10,x), with the base
            // first.
            source.Insert(0, "10");
            return new FgcTranslateInfo()
            {
                Prefix = "LOG (",
                Separator = ",",
                Args = source
            };
        }

        protected ITranslateInfo TranslateCalcMonthFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo()
            {
                Prefix = "EXTRACT(MONTH FROM ",
                Separator = ",",
                Args = source,
                Suffix = ")"
            };
        }

        protected ITranslateInfo TranslateCalcNowFunction(IList<FgcSyntaxNode> expressionList)
        {
            // No arguments are read; the output is NOW().
            return new FgcTranslateInfo()
            {
                Prefix = "NOW(",
                Suffix = ")"
            };
        }

        protected ITranslateInfo TranslateCalcPiFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // PIStr is appended to whatever arguments were translated; with none, the output is
            // just ACOS(-1).
            source.Add(PIStr);
            return new FgcTranslateInfo()
            {
                Prefix = null,
                Separator = null,
                Args = source,
                Suffix = null
            };
        }

        protected ITranslateInfo TranslateCalcRightFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // "1" is given as the default for argument index 1, the character count used when only
            // the text is supplied.
            this._sqlTranslator.AddDefaultValueToArgs(source, 1, "1");
            return new FgcTranslateInfo()
            {
                Prefix = "RIGHT(",
                Separator = ",",
                Args = source
            };
        }

        protected ITranslateInfo TranslateCalcYearFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> source = this._sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo()
            {
                Prefix = "EXTRACT(YEAR FROM ",
                Separator = ",",
                Args = source,
                Suffix = ")"
            };
        }

        public string TranslateCalcConstantExpression(FgcConstNode constNode)
        {
            // Text is single-quoted with embedded quotes doubled, so it's becomes 'it''s'. A null
            // value formats as '' because string.Format writes null as empty.
            if (constNode is FgcTextNode fgcTextNode)
                return string.Format("'{0}'", fgcTextNode.Value?.ToString().Replace("'", "''"));
            switch (constNode)
            {
                case FgcLogicalNode fgcLogicalNode:
                    return fgcLogicalNode.Value.ToString();
                case FgcNumberNode fgcNumberNode:
                    // Invariant culture keeps a period as the decimal separator, so 1.5 is never
                    // written as 1,5 under a comma-decimal locale.
                    return Convert.ToString(fgcNumberNode.Value, CultureInfo.InvariantCulture);
                case FgcErrorNode fgcErrorNode:
                    return fgcErrorNode.Value.ToString();
                default:
                    // Any other constant kind yields an empty string.
                    return string.Empty;
            }
        }
    }
}
