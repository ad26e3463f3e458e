/*
 * Adapts a Forguncy SQL translator context to Oracle. The constructor sets boolean literals to 1
 * and 0, maps the LIST aggregate to LISTAGG, and assigns this instance's methods as the context's
 * hooks for expressions and several calc functions. Each calc handler returns its SQL as prefix,
 * arguments, separator and suffix pieces. TranslateExpresstion keeps a stack of flags across
 * nested calls, so that only the outermost arithmetic, SUM or AVG expression is wrapped in
 * ROUND(..., 10). IniticalizeBeforeTranslate empties that stack before each translation.
 */
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OracleWrapper
{
    public class OracleTranslator
    {
        /// <summary>
        /// The arccosine of -1 is pi, so this expression serves as the pi constant in the degrees
        /// and PI translations.
        /// </summary>
        private const string PIStr = "ACOS(-1)";

        /// <summary>
        /// Operator nodes of these kinds are wrapped by GetPrecisionSql when no enclosing
        /// expression is already flagged.
        /// </summary>
        private static readonly FgcOperatorKind[] _returnDecimalOperator =
        {
            FgcOperatorKind.Add,
            FgcOperatorKind.Subtract,
            FgcOperatorKind.Multiply,
            FgcOperatorKind.Divide
        };
        /// <summary>
        /// Function nodes with these names are wrapped by GetPrecisionSql in the same way as the
        /// operators above.
        /// </summary>
        private static readonly string[] _returnDecimalFunctions =
        {
            "AVG",
            "SUM",
            "AVGIF",
            "SUMIF",
        };
        /// <summary>
        /// For these names ShouldHandleOraclePrecision returns null: the call itself is not
        /// wrapped, but a true flag is pushed, so nothing nested inside it is wrapped either.
        /// </summary>
        private static readonly string[] _roundFunctions =
        {
            "ROUND",
            "CEILING",
            "FLOOR",
            "TRUNC"
        };

        private ISqlTranslatorContext _sqlTranslator;
        /// <summary>
        /// One flag per TranslateExpresstion call still in progress; a true entry means an
        /// enclosing node is wrapped or is a rounding function.
        /// </summary>
        private List<bool> _shouldHandlePrecisionList = new List<bool>();

        public OracleTranslator(ISqlTranslatorContext sqlTranslator)
        {
            // With a null context nothing is assigned, and _sqlTranslator stays null.
            if (sqlTranslator == null)
            {
                return;
            }

            _sqlTranslator = sqlTranslator;
            _sqlTranslator.TrueSQLString = "1";
            _sqlTranslator.FalseSQLString = "0";
            // {0} is filled twice with the column expression: once as the value cast to
            // VARCHAR2(4000), and once as the ORDER BY key, so the items are joined with commas in
            // value order.
            _sqlTranslator.AggregationFunctionMap["LIST"] = "LISTAGG(CAST({0} AS VARCHAR2(4000)), ',') WITHIN GROUP (ORDER BY {0})";
            _sqlTranslator.InitializeBeforeTranslate = IniticalizeBeforeTranslate;
            _sqlTranslator.TranslateExpression = TranslateExpresstion;
            _sqlTranslator.TranslateCalcConcatenateFunction = TranslateCalcConcatenateFunction;
            _sqlTranslator.TranslateCalcFindFunction = TranslateCalcFindFunction;
            _sqlTranslator.TranslateCalcDateDifFunction = TranslateCalcDateDifFunction;
            _sqlTranslator.TranslateCalcYearFunction = TranslateCalcYearFunction;
            _sqlTranslator.TranslateCalcMonthFunction = TranslateCalcMonthFunction;
            _sqlTranslator.TranslateCalcDayFunction = TranslateCalcDayFunction;
            _sqlTranslator.TranslateCalcQuarterFunction = TranslateCalcQuarterFunction;
            _sqlTranslator.TranslateCalcLeftFunction = TranslateCalcLeftFunction;
            _sqlTranslator.TranslateCalcRightFunction = TranslateCalcRightFunction;
            _sqlTranslator.TranslateCalcNowFunction = TranslateCalcNowFunction;
            _sqlTranslator.TranslateCalcMidFunction = TranslateCalcMidFunction;
            _sqlTranslator.TranslateCalcAtan2Function = TranslateCalcAtan2Function;
            // The helper receives OtherCustomFunctions and this instance; the protected
            // TranslateCalc methods below are not assigned to any of the hooks above.
            DBTranslateHelper.VisitCustomTranslateFunctions<OracleTranslator>(_sqlTranslator.OtherCustomFunctions, this);
        }

        public void IniticalizeBeforeTranslate()
        {
            // Leftover true flags from an earlier translation would stop all later wrapping, so
            // the stack is cleared before the default initialization runs.
            _shouldHandlePrecisionList.Clear();
            _sqlTranslator.DefaultInitializeBeforeTranslate();
        }

        public string TranslateExpresstion(FgcSyntaxNode node)
        {
            // Worked example for SUM(a + b): the outer call gets index 0 and pushes true. The
            // nested call for a + b finds that true flag, pushes false and is not wrapped. Only
            // the outer result becomes ROUND(SUM(...), 10).
            var index = _shouldHandlePrecisionList.Count;
            try
            {
                var shouldHandle = ShouldHandleOraclePrecision(node);
                // A null result (a rounding function) is pushed as true, which suppresses wrapping
                // of its children; its own SQL is still not wrapped, because the check below is
                // for true only.
                _shouldHandlePrecisionList.Add(shouldHandle ?? true);
                var sql = _sqlTranslator.DefaultTranslateExpression(node);
                if (shouldHandle == true)
                {
                    sql = GetPrecisionSql(sql);
                }
                return sql;
            }
            finally
            {
                // The entry is removed only when it is still the last one. If
                // ShouldHandleOraclePrecision throws before Add, the count equals index, and
                // nothing is removed.
                if (index == _shouldHandlePrecisionList.Count - 1)
                {
                    _shouldHandlePrecisionList.RemoveAt(index);
                }
            }
        }

        private bool? ShouldHandleOraclePrecision(FgcSyntaxNode node)
        {
            // Any true flag on the stack means an enclosing node already handles precision, so
            // this node is never wrapped.
            if (_shouldHandlePrecisionList.Contains(true))
            {
                return false;
            }

            if (node is FgcFunctionNode functionNode)
            {
                if (_returnDecimalFunctions.Contains(functionNode.Name))
                {
                    return true;
                }
                if (_roundFunctions.Contains(functionNode.Name))
                {
                    return null;
                }
                return false;
            }

            if (node is FgcOperatorNode operatorNode)
            {
                return _returnDecimalOperator.Contains(operatorNode.Kind);
            }

            return false;
        }

        public ITranslateInfo TranslateCalcNowFunction(IList<FgcSyntaxNode> expressionList)
        {
            return new FgcTranslateInfo { Prefix = "SYSDATE", Args = null, Separator = null, Suffix = null };
        }

        public ITranslateInfo TranslateCalcConcatenateFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Oracle joins strings with the || operator, so the calc arguments are separated by
            // it.
            return new FgcTranslateInfo { Prefix = null, Args = args, Separator = "||", Suffix = null };
        }

        public ITranslateInfo TranslateCalcDateDifFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            var prefix = string.Empty;
            var suffix = string.Empty;
            var separator = string.Empty;
            // The unit is still a quoted SQL literal, so the quotes are part of the match; ToUpper
            // lets 'y', 'm' and 'd' match too. Only these three units set the pieces.
            switch (args[2].ToUpper())
            {
                case "'Y'":
                    // Example: from 2020-03-15 to 2023-03-14, MONTHS_BETWEEN gives about 35.97,
                    // divided by 12 about 2.997, and TRUNC yields 2 whole years.
                    prefix = "TRUNC((MONTHS_BETWEEN(";
                    suffix = "))/12)";
                    separator = ",";
                    break;
                case "'M'":
                    prefix = "TRUNC(MONTHS_BETWEEN(";
                    suffix = "))";
                    separator = ",";
                    break;
                case "'D'":
                    prefix = "TRUNC(";
                    suffix = " )";
                    // Subtracting two Oracle dates gives the number of days between them, so for
                    // 'D' the pieces produce TRUNC(end - start ).
                    separator = "-";
                    break;
            }

            // The end date comes first and the start date second, as MONTHS_BETWEEN and
            // subtraction require. Both are truncated to midnight, so the time of day does not
            // count.
            var dateArgs = new List<string>
            {
                string.Format("TRUNC({0})", args[1]),
                string.Format("TRUNC({0})", args[0])
            };
            return new FgcTranslateInfo { Prefix = prefix, Separator = separator, Args = dateArgs, Suffix = suffix };
        }

        public ITranslateInfo TranslateCalcYearFunction(IList<FgcSyntaxNode> expressionList)
        {
            var info = GetBasicTranslateInfoOfYearMonthDay(expressionList);
            // The helper has already inserted FROM, so inserting the field name at 0 gives YEAR
            // FROM date inside EXTRACT(.
            info.Args.Insert(0, "YEAR");
            return info;
        }

        public ITranslateInfo TranslateCalcMonthFunction(IList<FgcSyntaxNode> expressionList)
        {
            var info = GetBasicTranslateInfoOfYearMonthDay(expressionList);
            info.Args.Insert(0, "MONTH");
            return info;
        }

        public ITranslateInfo TranslateCalcDayFunction(IList<FgcSyntaxNode> expressionList)
        {
            var info = GetBasicTranslateInfoOfYearMonthDay(expressionList);
            info.Args.Insert(0, "DAY");
            return info;
        }

        private ITranslateInfo GetBasicTranslateInfoOfYearMonthDay(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            args.Insert(0, "FROM");
            // The space separator makes the arguments read as the EXTRACT syntax, for example
            // EXTRACT(MONTH FROM d.
            return new FgcTranslateInfo { Prefix = "EXTRACT(", Separator = " ", Args = args };
        }

        public ITranslateInfo TranslateCalcAtan2Function(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // The order of the two arguments is swapped, so the second calc argument becomes
            // ATAN2's first.
            args.Reverse();
            return new FgcTranslateInfo { Prefix = "ATAN2 (", Separator = ",", Args = args };
        }

        protected ITranslateInfo TranslateCalcDegreesFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Example: the argument r becomes r * 180 / ACOS(-1), which converts radians to
            // degrees.
            args[0] = string.Format("{0} * {1} / {2}", args[0], 180, PIStr);
            return new FgcTranslateInfo { Prefix = null, Separator = null, Args = args, Suffix = null };
        }

        protected ITranslateInfo TranslateCalcLog10Function(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Oracle's LOG takes the base first, so the result is LOG (10, x).
            args.Insert(0, "10");
            return new FgcTranslateInfo { Prefix = "LOG (", Separator = ",", Args = args };
        }

        protected ITranslateInfo TranslateCalcPiFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // With no calc arguments, the list holds only the pi expression.
            args.Add(PIStr);
            return new FgcTranslateInfo { Prefix = null, Separator = null, Args = args, Suffix = null };
        }

        protected ITranslateInfo TranslateCalcRandFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // DBMS_RANDOM.VALUE with no arguments returns a number from 0 up to but not including
            // 1.
            args.Add("DBMS_RANDOM.VALUE");
            return new FgcTranslateInfo { Prefix = null, Separator = null, Args = args, Suffix = null };
        }

        protected ITranslateInfo TranslateCalcLenFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo { Prefix = "LENGTH (", Args = args };
        }

        public ITranslateInfo TranslateCalcLeftFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            if (args.Count == 1)
            {
                // With only the text, LEFT returns its first character, as SUBSTR(text, 1, 1).
                var singleArgs = new List<string> { args[0], "1", "1" };
                return new FgcTranslateInfo { Prefix = "SUBSTR (", Separator = ",", Args = singleArgs };
            }

            var caseArgs = new List<string>
            {
                $"CASE WHEN LENGTH({args[0]}) < {args[1]} THEN {args[0]} ELSE SUBSTR({args[0]}, 1 ,{args[1]}) END"
            };
            return new FgcTranslateInfo { Prefix = "", Separator = ",", Args = caseArgs, Suffix = "" };
        }

        public ITranslateInfo TranslateCalcMidFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // MID's text, start and count arguments match SUBSTR's order, so they are passed on
            // unchanged.
            return new FgcTranslateInfo { Prefix = "SUBSTR (", Separator = ",", Args = args };
        }

        public ITranslateInfo TranslateCalcRightFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            if (args.Count == 1)
            {
                // With only the text, RIGHT returns the last character: SUBSTR(text, LENGTH(text),
                // 1).
                var singleArgs = new List<string> { args[0], "LENGTH(" + args[0] + ")", "1" };
                return new FgcTranslateInfo { Prefix = "SUBSTR (", Separator = ",", Args = singleArgs };
            }

            var caseArgs = new List<string>
            {
                $"CASE WHEN LENGTH({args[0]}) < {args[1]} THEN {args[0]} ELSE SUBSTR({args[0]}, -{args[1]}) END"
            };
            return new FgcTranslateInfo { Prefix = "", Separator = ",", Args = caseArgs, Suffix = "" };
        }

        public ITranslateInfo TranslateCalcFindFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Only the first two arguments are swapped: INSTR takes the searched text first and
            // the text to find second. An optional start position keeps its third place.
            args.Reverse(0, 2);
            return new FgcTranslateInfo { Prefix = "INSTR (", Separator = ",", Args = args };
        }

        public ITranslateInfo TranslateCalcQuarterFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // The 'Q' format makes TO_CHAR return the quarter digit, from 1 to 4, which TO_NUMBER
            // turns into a number.
            args.Add("'Q'");
            return new FgcTranslateInfo { Prefix = "TO_NUMBER(TO_CHAR(", Separator = ",", Args = args, Suffix = "))" };
        }

        public string GetPrecisionSql(string sql)
        {
            // The result is rounded to 10 decimal places. Example: 1/3 becomes 0.3333333333.
            return string.Format("ROUND({0}, 10)", sql);
        }
    }
}
