/*
 * Translates calculation formula functions into MySQL SQL. The constructor sets the boolean
 * literals to 1 and 0, assigns its methods to the translator context's delegates, then passes
 * itself with the context's OtherCustomFunctions to DBTranslateHelper. Each function method has
 * the context translate its argument nodes and returns an FgcTranslateInfo holding a prefix,
 * separator, suffix and the arguments in the order MySQL expects. GetResultSqlString builds a
 * correlated aggregate subquery over a related table.
 */
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;

namespace MySqlWrapper
{
    public class MySqlTranslator
    {
        /// <summary>
        /// Stays null when the constructor receives a null context, which then also leaves every
        /// delegate unassigned; every method here reads this field.
        /// </summary>
        ISqlTranslatorContext _sqlTranslator;
        public MySqlTranslator(ISqlTranslatorContext sqlTranslator)
        {
            if (sqlTranslator == null)
            {
                return;
            }
            _sqlTranslator = sqlTranslator;

            _sqlTranslator.TrueSQLString = "1";
            _sqlTranslator.FalseSQLString = "0";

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
            _sqlTranslator.TranslateCalcIfFunction = TranslateCalcIfFunction;
            _sqlTranslator.GetResultSqlString = GetResultSqlString;
            // 转换自定义公式时，保证自定义公式没有问题
            // 保证转换接口单独调用也正常
            DBTranslateHelper.VisitCustomTranslateFunctions<MySqlTranslator>(_sqlTranslator.OtherCustomFunctions, this);
        }


        /// <summary>
        /// Arguments keep their formula order inside LOCATE(...).
        /// </summary>
        public ITranslateInfo TranslateCalcFindFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = "LOCATE(",
                Suffix = ")",
                Separator = ",",
                Args = argsList
            };
            return translateInfo;
        }
        public ITranslateInfo TranslateCalcQuarterFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = "QUARTER(",
                Separator = ",",
                Args = argsList
            };

            return translateInfo;
        }
        /// <summary>
        /// Index 2 holds the unit, and each result puts argument 1 before argument 0. Y gives
        /// YEAR(arg1)-YEAR(arg0), M gives PERIOD_DIFF of both values formatted as %Y%m, and D gives
        /// DATEDIFF(arg1, arg0). Any other unit yields an empty prefix and no arguments, and fewer
        /// than three arguments fails at index 2.
        /// </summary>
        public ITranslateInfo TranslateCalcDateDifFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            string prefix = string.Empty;
            string suffix = string.Empty;
            string separator = string.Empty;
            List<string> args = new List<string>();
            // The unit is matched on its quoted SQL literal after ToUpper, so 'd' matches 'D'.
            switch (argsList[2].ToUpper())
            {
                case "'Y'":
                    prefix = "";
                    suffix = "";
                    // Y has no wrapping call: the minus separator joins the two YEAR terms, so
                    // only calendar years are compared.
                    separator = "-";
                    args.Add(string.Format("YEAR({0})", argsList[1]));
                    args.Add(string.Format("YEAR({0})", argsList[0]));
                    break;
                case "'M'":
                    prefix = "PERIOD_DIFF(";
                    suffix = ")";
                    separator = ",";
                    // PERIOD_DIFF takes YYYYMM periods, so both values are formatted as %Y%m and
                    // the result is a count of months.
                    args.Add(string.Format("DATE_FORMAT({0}, \"%Y%m\")", argsList[1]));
                    args.Add(string.Format("DATE_FORMAT({0}, \"%Y%m\")", argsList[0]));
                    break;
                case "'D'":
                    prefix = "DATEDIFF(";
                    suffix = ")";
                    separator = ",";
                    args.Add(argsList[1]);
                    args.Add(argsList[0]);
                    break;

            }
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = prefix,
                Suffix = suffix,
                Separator = separator,
                Args = args
            };
            return translateInfo;
        }

        public ITranslateInfo TranslateCalcAtan2Function(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Swaps the first two arguments, so ATAN2(x, y) in the formula becomes ATAN2(y, x),
            // matching MySQL's y-first order. Fewer than two arguments makes Reverse throw.
            argsList.Reverse(0, 2);
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = "ATAN2(",
                Suffix = ")",
                Separator = ",",
                Args = argsList,
            };
            return translateInfo;
        }

        public ITranslateInfo TranslateCalcDayFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Reversing one element keeps the order, but the list needs at least one argument or
            // Reverse throws.
            argsList.Reverse(0, 1);
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = "DAY(",
                Suffix = ")",
                Separator = ",",
                Args = argsList
            };
            return translateInfo;
        }

        public ITranslateInfo TranslateCalcYearFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            argsList.Reverse(0, 1);
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = "YEAR(",
                Suffix = ")",
                Separator = ",",
                Args = argsList
            };
            return translateInfo;
        }

        public ITranslateInfo TranslateCalcMonthFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            argsList.Reverse(0, 1);
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = "MONTH(",
                Suffix = ")",
                Separator = ",",
                Args = argsList
            };
            return translateInfo;
        }

        public ITranslateInfo TranslateCalcLeftFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            // Passes index 1 and "1" to the context's AddDefaultValueToArgs; index 1 is the length
            // argument of MySQL LEFT.
            _sqlTranslator.AddDefaultValueToArgs(argsList, 1, "1");
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = "LEFT(",
                Separator = ",",
                Args = argsList
            };
            return translateInfo;
        }
        public ITranslateInfo TranslateCalcNowFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = "NOW(",
                Separator = ",",
                Args = argsList
            };
            return translateInfo;
        }

        /// <summary>
        /// CHAR_LENGTH counts characters rather than bytes, so multibyte text gets its character
        /// count.
        /// </summary>
        public ITranslateInfo TranslateCalcLenFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = " CHAR_LENGTH(",
                Args = argsList
            };
            return translateInfo;
        }

        /// <summary>
        /// MID(str, pos, len) takes a 1-based position, and the arguments pass through in formula
        /// order.
        /// </summary>
        public ITranslateInfo TranslateCalcMidFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = " MID(",
                Separator = ",",
                Args = argsList
            };
            return translateInfo;
        }

        public ITranslateInfo TranslateCalcRightFunction(IList<FgcSyntaxNode> expressionList)
        {
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            _sqlTranslator.AddDefaultValueToArgs(argsList, 1, "1");
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = "RIGHT(",
                Separator = ",",
                Args = argsList
            };
            return translateInfo;
        }

        public ITranslateInfo TranslateCalcConcatenateFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> translatedArgs = new List<string>();
            // The first argument of CONCAT_WS is the separator, here an empty string, so values
            // are joined with nothing between them. CONCAT_WS also skips NULL values, where CONCAT
            // would make the whole result NULL.
            translatedArgs.Add("\"\"");
            translatedArgs.AddRange(_sqlTranslator.GetTranslatedCalcExpressionList(expressionList));
            var translateInfo = new FgcTranslateInfo()
            {
                Prefix = "CONCAT_WS(",
                Separator = ",",
                Args = translatedArgs
            };
            return translateInfo;
        }

        public ITranslateInfo TranslateCalcIfFunction(IList<FgcSyntaxNode> expressionList)
        {
            // MySQL IF takes condition, then-value and else-value, and the arguments pass through
            // unchanged.
            var argsList = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            var translateInfo = new FgcTranslateInfo
            {
                Prefix = "IF(",
                Separator = ",",
                Args = argsList
            };
            return translateInfo;
        }

        /// <summary>
        /// Builds SELECT agg(({0})) FROM the related table, matched to the outer alias on foreign
        /// column = primary column; the doubled braces leave a literal {0} for the aggregated
        /// expression. For example, LayerIndex 2, SUM, table orders, columns cid and id, and outer
        /// alias t give SELECT SUM(({0})) FROM `orders` AS b2 WHERE b2.`cid`=t.`id`.
        /// </summary>
        public string GetResultSqlString(IDBUtilities utils, IDataAccessContext dataAccess,
            ResultSqlStringInfo info)
        {
            // Appending the layer index gives each layer its own alias.
            var alisa = $"b{info.LayerIndex}";
            return $"SELECT {info.AggregateFunction}(({{0}})) FROM {utils.GetWrapperFullName(info.MainRelation.ForeignTable, info.TableSchema)} AS {alisa} WHERE {alisa}.{utils.GetWrapperFullName(info.MainRelation.ForeignColumn)}={info.TableAlies}.{utils.GetWrapperFullName(info.MainRelation.PrimaryColumn)}";
        }
    }
}
