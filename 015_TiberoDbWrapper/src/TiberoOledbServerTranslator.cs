/*
 * Adapts a generic SQL translator context to Tibero's SQL dialect by assigning this object's
 * methods as callbacks on that context in the constructor. Each function callback takes the calc
 * arguments already translated by the context and returns a translate info of prefix, arguments,
 * separator and suffix, reordering, padding or rewriting the arguments to fit Tibero functions.
 * Expression translation wraps arithmetic operators and AVG/SUM-style aggregates in ROUND(...,
 * 10), using a flag list shared across nested calls so that only the outermost such expression is
 * rounded. The initialize callback clears that list before each translation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.DataBaseApi.CustomTranslate;


namespace TiberoDbWrapper
{
    /// <summary>
    /// Tibero翻译器类，主要的类，对SQL函数和表达式进行了翻译
    /// </summary>
    public class TiberoOledbServerTranslator
    {
        #region 自定义SQL翻译的常量和静态成员

        /// <summary>
        /// Pi written as the arc cosine of -1, since acos(-1) equals π; used by the degrees and pi
        /// translations.
        /// </summary>
        private const string PIStr = "ACOS(-1)";

        // ReSharper disable once InconsistentNaming
        private static readonly FgcOperatorKind[] _returnDecimalOperator =
        {
            FgcOperatorKind.Add,
            FgcOperatorKind.Subtract,
            FgcOperatorKind.Multiply,
            FgcOperatorKind.Divide
        };

        // ReSharper disable once InconsistentNaming
        private static readonly string[] _returnDecimalFunctions =
        {
            "AVG",
            "SUM",
            "AVGIF",
            "SUMIF",
        };

        // ReSharper disable once InconsistentNaming
        private static readonly string[] _roundFunctions =
        {
            "ROUND",
            "CEILING",
            "FLOOR",
            "TRUNC"
        };

        #endregion

        /// <summary>
        /// Stack of flags, one pushed per active TranslateExpresstion call; any true entry means an
        /// enclosing expression is already rounded or is itself a rounding function, so nested
        /// expressions are not wrapped again.
        /// </summary>
        private List<bool> _shouldHandlePrecisionList = new List<bool>();
        /// <summary>
        /// Assigned only when the constructor receives a non-null context.
        /// </summary>
        private ISqlTranslatorContext _sqlTranslator;

        /// <summary>
        /// 构造体
        /// </summary>
        public TiberoOledbServerTranslator(ISqlTranslatorContext sqlTranslator)
        {
            // A null context makes the constructor return before any callback or mapping is
            // registered.
            if (sqlTranslator == null)
            {
                return;
            }
            
            this._sqlTranslator = sqlTranslator;

            // Boolean literals are emitted as the numbers 1 and 0.
            _sqlTranslator.TrueSQLString = "1";
            _sqlTranslator.FalseSQLString = "0";

            // LIST aggregation becomes AGGR_CONCAT over the value cast to VARCHAR2(4000), with a
            // comma between items; {0} is replaced by the translated argument.
            _sqlTranslator.AggregationFunctionMap["LIST"] = "AGGR_CONCAT(CAST({0} AS VARCHAR2(4000)), ',')";

            _sqlTranslator.InitializeBeforeTranslate = this.IniticalizeBeforeTranslate;
            _sqlTranslator.TranslateExpression = this.TranslateExpresstion;

            _sqlTranslator.TranslateCalcConcatenateFunction = TranslateCalcConcatenateFunction;
            _sqlTranslator.TranslateCalcFindFunction = TranslateCalcFindFunction;

            _sqlTranslator.TranslateCalcDateDifFunction = this.TranslateCalcDateDifFunction;
            _sqlTranslator.TranslateCalcYearFunction = this.TranslateCalcYearFunction;
            _sqlTranslator.TranslateCalcMonthFunction = this.TranslateCalcMonthFunction;
            _sqlTranslator.TranslateCalcDayFunction = this.TranslateCalcDayFunction;
            _sqlTranslator.TranslateCalcQuarterFunction = this.TranslateCalcQuarterFunction;

            _sqlTranslator.TranslateCalcLeftFunction = this.TranslateCalcLeftFunction;
            _sqlTranslator.TranslateCalcRightFunction = this.TranslateCalcRightFunction;

            _sqlTranslator.TranslateCalcNowFunction = TranslateCalcNowFunction;
            _sqlTranslator.TranslateCalcMidFunction = TranslateCalcMidFunction;

            _sqlTranslator.TranslateCalcAtan2Function = this.TranslateCalcAtan2Function;

            DBTranslateHelper.VisitCustomTranslateFunctions(_sqlTranslator.OtherCustomFunctions, this);
        }

        public void IniticalizeBeforeTranslate()
        {
            // Clearing here keeps flags left by an earlier translation from suppressing rounding
            // in the next one.
            _shouldHandlePrecisionList.Clear();
            _sqlTranslator.DefaultInitializeBeforeTranslate();
        }

        public string TranslateExpresstion(FgcSyntaxNode node)
        {
            // The position this call's flag will take, recorded before the push so the finally
            // block removes only this call's own entry.
            int index = _shouldHandlePrecisionList.Count;
            try
            {
                bool? handlePrecision = ShouldHandleOraclePrecision(node);
                // A null result (rounding function) is stored as true so nested expressions skip
                // rounding, while the node itself is not wrapped. Example: ROUND(a/b, 2) pushes
                // true, so a/b sees it and stays unrounded, giving no inner ROUND(..., 10).
                _shouldHandlePrecisionList.Add(handlePrecision ?? true);
                var sql = _sqlTranslator.DefaultTranslateExpression(node);
                // Only a definite true wraps the output; for example SUM(x) becomes ROUND(SUM(x),
                // 10).
                if (handlePrecision == true)
                {
                    sql = GetPrecisionSql(sql);
                }

                return sql;
            }
            finally
            {
                // Pops only when this call's entry is still the last one in the list.
                if (index == _shouldHandlePrecisionList.Count - 1) 
                    _shouldHandlePrecisionList.RemoveAt(index);
            }
        }


        /// <summary>
        /// Returns false if any enclosing flag is true; otherwise true for AVG, SUM, AVGIF, SUMIF
        /// and for add, subtract, multiply or divide operators, null for ROUND, CEILING, FLOOR or
        /// TRUNC, and false for anything else. Function names are matched by exact, case-sensitive
        /// string comparison.
        /// </summary>
        private bool? ShouldHandleOraclePrecision(FgcSyntaxNode node)
        {
            if (_shouldHandlePrecisionList.Contains(true))
            {
                return false;
            }

            switch (node)
            {
                case FgcFunctionNode funcNode:
                    if (_returnDecimalFunctions.Contains(funcNode.Name))
                    {
                        return true;
                    }

                    if (_roundFunctions.Contains(funcNode.Name))
                    {
                        return null;
                    }

                    return false;
                case FgcOperatorNode opNode:
                    return _returnDecimalOperator.Contains(opNode.Kind);
                default:
                    return false;
            }
        }

        /// <summary>
        /// 获取当前时间
        /// </summary>
        public ITranslateInfo TranslateCalcNowFunction(IList<FgcSyntaxNode> expressionList)
        {
            // The argument list is ignored; the output is the bare CURRENT_TIMESTAMP keyword.
            return new FgcTranslateInfo()
            {
                Prefix = "CURRENT_TIMESTAMP",
                Args = null,
                Separator = null,
                Suffix = null
            };
        }

        /// <summary>
        /// 拼接字符串
        /// </summary>
        public ITranslateInfo TranslateCalcConcatenateFunction(IList<FgcSyntaxNode> expressionList)
        {
            var arg = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // The arguments keep their order and use || as separator, so CONCATENATE(a, b, c)
            // yields a||b||c.
            return new FgcTranslateInfo()
            {
                Prefix = null,
                Args = arg,
                Separator = "||",
                Suffix = null
            };
        }

        /// <summary>
        /// 计算两日期间隔
        /// </summary>
        public ITranslateInfo TranslateCalcDateDifFunction(IList<FgcSyntaxNode> expressionList)
        {
            // DATEDIF支持“Y”、“M”、“D”三种模式，分别表示年、月、日

            var arg = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            string prefix = string.Empty;
            string suffix = string.Empty;
            string separator = string.Empty;
            // The unit is the third translated argument, compared as a quoted literal after
            // upper-casing, so 'y' also matches; any other unit leaves prefix, suffix and
            // separator empty.
            switch (arg[2].ToUpper()) //第三个参数固定是[Y,M,D]
            {
                default:
                    break;
                case "'Y'":
                    // Whole years: TRUNC((MONTHS_BETWEEN(end, start))/12).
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
                    // Days: TRUNC(end - start ), with both dates already truncated to the day.
                    prefix = "TRUNC(";
                    suffix = " )";
                    separator = "-";
                    break;
            }

            // Only the two dates are kept, end date (arg[1]) first and start date (arg[0]) second,
            // each truncated to the day, so a later end date gives a positive result.
            var ar = new List<string>();
            ar.Add(string.Format("TRUNC({0})", arg[1]));
            ar.Add(string.Format("TRUNC({0})", arg[0]));

            return new FgcTranslateInfo()
            {
                Prefix = prefix,
                Separator = separator,
                Args = ar,
                Suffix = suffix
            };
        }

        /// <summary>
        /// 计算年
        /// </summary>
        public ITranslateInfo TranslateCalcYearFunction(IList<FgcSyntaxNode> expressionList)
        {
            var info = GetBasicTranslateInfoOfYearMonthDay(expressionList);

            // Produces EXTRACT( YEAR FROM date, since the arguments are joined by spaces.
            info.Args.Insert(0, "YEAR");
            return info;
        }

        /// <summary>
        /// 计算月份
        /// </summary>
        public ITranslateInfo TranslateCalcMonthFunction(IList<FgcSyntaxNode> expressionList)
        {
            var info = GetBasicTranslateInfoOfYearMonthDay(expressionList);

            info.Args.Insert(0, "MONTH");
            return info;
        }


        /// <summary>
        /// 计算日份
        /// </summary>
        public ITranslateInfo TranslateCalcDayFunction(IList<FgcSyntaxNode> expressionList)
        {
            var info = GetBasicTranslateInfoOfYearMonthDay(expressionList);

            info.Args.Insert(0, "DAY");
            return info;

        }

        /// <summary>
        /// Shared by year, month and day: puts FROM before the date arguments under an EXTRACT(
        /// prefix; each caller then inserts its unit at position 0.
        /// </summary>
        private ITranslateInfo GetBasicTranslateInfoOfYearMonthDay(IList<FgcSyntaxNode> expressionList)
        {
            var list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            list.Insert(0, "FROM");
            return new FgcTranslateInfo()
            {
                Prefix = "EXTRACT(",
                Args = list,
                Separator = " ",
            };
        }

        public ITranslateInfo TranslateCalcAtan2Function(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Reversing swaps the operands, so ATAN2(a, b) becomes ATAN2 (b, a).
            args.Reverse();
            return new FgcTranslateInfo()
            {
                Prefix = "ATAN2 (",
                Separator = ",",
                Args = args
            };
        }

        protected ITranslateInfo TranslateCalcDegreesFunction(IList<FgcSyntaxNode> expressionList)
        {
            var arg = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Radians to degrees: x becomes x * 180 / ACOS(-1); with no prefix the expression
            // stands alone.
            arg[0] = $"{arg[0]} * {180} / {PIStr}";
            return new FgcTranslateInfo()
            {
                Prefix = null,
                Separator = null,
                Args = arg,
                Suffix = null
            };
        }

        protected ITranslateInfo TranslateCalcLog10Function(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Base is placed first as LOG wants it, so LOG10(x) becomes LOG (10, x).
            args.Insert(0, "10");
            return new FgcTranslateInfo()
            {
                Prefix = "LOG (",
                Separator = ",",
                Args = args
            };
        }

        protected ITranslateInfo TranslateCalcPiFunction(IList<FgcSyntaxNode> expressionList)
        {
            var arg = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Appends the constant, so PI() yields ACOS(-1).
            arg.Add(PIStr);

            return new FgcTranslateInfo()
            {
                Prefix = null,
                Separator = null,
                Args = arg,
                Suffix = null
            };
        }

        protected ITranslateInfo TranslateCalcRandFunction(IList<FgcSyntaxNode> expressionList)
        {
            var arg = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Appends the random value expression, so RAND() yields DBMS_RANDOM.VALUE.
            arg.Add("DBMS_RANDOM.VALUE");

            return new FgcTranslateInfo()
            {
                Prefix = null,
                Separator = null,
                Args = arg,
                Suffix = null
            };
        }

        protected ITranslateInfo TranslateCalcLenFunction(IList<FgcSyntaxNode> expressionList)
        {
            // LEN maps to LENGTH with its arguments unchanged.
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo()
            {
                Prefix = "LENGTH (",
                Args = args
            };
        }

        /// <summary>
        /// 左截取字符串
        /// </summary>
        public ITranslateInfo TranslateCalcLeftFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            List<string> arg = new List<string>();
            arg.Add(args[0]);
            // Start is always position 1; LEFT(s) becomes SUBSTR (s, 1, 1) and LEFT(s, n) becomes
            // SUBSTR (s, 1, n).
            arg.Add("1");
            if (args.Count == 1)
            {
                arg.Add("1");
            }
            else
            {
                arg.Add(args[1]);
            }

            return new FgcTranslateInfo()
            {
                Prefix = "SUBSTR (",
                Separator = ",",
                Args = arg
            };
        }

        /// <summary>
        /// 截取指定长度字符串
        /// </summary>
        public ITranslateInfo TranslateCalcMidFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);

            // Start and length pass through unchanged, both 1-based as SUBSTR expects.
            return new FgcTranslateInfo()
            {
                Prefix = "SUBSTR (",
                Separator = ",",
                Args = args
            };
        }

        /// <summary>
        /// 右截取字符串
        /// </summary>
        public ITranslateInfo TranslateCalcRightFunction(IList<FgcSyntaxNode> expressionList)
        {
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            List<string> arg = new List<string>();
            arg.Add(args[0]);
            if (args.Count == 1)
            {
                // RIGHT(s) takes the last character: SUBSTR (s, LENGTH(s), 1).
                arg.Add("LENGTH(" + args[0] + ")");
                arg.Add("1");
            }
            else
            {
                // Start is LENGTH(s) - n + 1, raised to at least 1. Example: 'abc' with n = 2
                // gives start 2 and 'bc'; with n = 5 the start would be -1, GREATEST makes it 1,
                // giving 'abc'.
                arg.Add("GREATEST(LENGTH(" + args[0] + ") - (" + args[1] + ") + 1, 1)");
                arg.Add(args[1]);
            }

            return new FgcTranslateInfo()
            {
                Prefix = "SUBSTR (",
                Separator = ",",
                Args = arg
            };
        }

        /// <summary>
        /// 查找字符串位置
        /// </summary>
        public ITranslateInfo TranslateCalcFindFunction(IList<FgcSyntaxNode> expressionList)
        {
            var arg = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Swaps only the first two arguments, so FIND(search, text, start) becomes INSTR
            // (text, search, start); at least two arguments are needed.
            arg.Reverse(0, 2);
            return new FgcTranslateInfo()
            {
                Prefix = "INSTR (",
                Separator = ",",
                Args = arg
            };
        }

        /// <summary>
        /// 获取当前季度
        /// </summary>
        public ITranslateInfo TranslateCalcQuarterFunction(IList<FgcSyntaxNode> expressionList)
        {
            // TO_CHAR(日期, 'Q')返回1、2、3、4表示第一到四季度

            var arg = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // The 'Q' format makes TO_CHAR return the quarter digit 1 to 4, which TO_NUMBER turns
            // into a number.
            arg.Add("'Q'");

            return new FgcTranslateInfo()
            {
                Prefix = "TO_NUMBER(TO_CHAR(",
                Separator = ",",
                Args = arg,
                Suffix = "))"
            };
        }

        public string GetPrecisionSql(string sql)
        {
            // Rounds the expression to 10 decimal places.
            return $"ROUND({sql}, 10)";
        }

    }
}
