/*
 * Adapts the shared calc-formula-to-SQL translator context to PostgreSQL. The constructor sets 1
 * and 0 as the boolean literals, maps the LIST aggregate to string_agg, and assigns most Translate
 * methods to the context's delegates. It then passes itself to
 * DBTranslateHelper.VisitCustomTranslateFunctions with OtherCustomFunctions. Each Translate method
 * gets the already translated argument strings from the context and returns an FgcTranslateInfo
 * whose prefix, arguments, separator and suffix form the SQL fragment. TranslateCalcROUNDFunction,
 * TranslateCalcLenFunction and TranslateCalcRANDFunction are not assigned to a delegate in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi.Context;
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi;

namespace PostgreSqlWrapper
{
    public class NpgsqlTranslator
    {
        private ISqlTranslatorContext _sqlTranslator;
        public NpgsqlTranslator(ISqlTranslatorContext sqlTranslator)
        {
            // A null context leaves _sqlTranslator null and registers nothing, so the translate
            // methods cannot be used on that instance.
            if (sqlTranslator == null)
            {
                return;
            }
            this._sqlTranslator = sqlTranslator;

            _sqlTranslator.TrueSQLString = "1";
            _sqlTranslator.FalseSQLString = "0";

            // Each value is cast to TEXT before being joined with commas, so the numbers 1, 2 and
            // 3 aggregate to the string 1,2,3.
            _sqlTranslator.AggregationFunctionMap["LIST"] = "string_agg(cast({0} as TEXT), ',')";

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


            DBTranslateHelper.VisitCustomTranslateFunctions<NpgsqlTranslator>(_sqlTranslator.OtherCustomFunctions, this);
        }

        /// <summary>
        /// Swapping the first two arguments puts the searched text at index 0 and the text to find
        /// at index 1, which matches POSITION(find in text). At least two arguments are needed for
        /// the swap. Only with exactly three arguments does the search begin at the third; any
        /// other count searches the whole text.
        /// </summary>
        public ITranslateInfo TranslateCalcFindFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            list.Reverse(0, 2);
            List<string> finalArgs = new List<string>();
            if (list.Count == 3)
            {
                int startIndex;
                // A start that is not an integer literal is cast to integer in SQL. Example: with start 3 and a
                // match at position 2 of the substring, the result is 2+3-1=4; no match gives 0.
                string start = int.TryParse(list[2], out startIndex) ? startIndex.ToString() : $"cast({list[2]} as integer)";
                finalArgs.Add($"CASE WHEN POSITION({list[1]} in substring({list[0]} from {start}))>0 then POSITION({list[1]} in substring({list[0]} from {start}))+{start}-1 else 0 end ");
            }
            else
            {
                finalArgs.Add($"POSITION({list[1]} in {list[0]})");
            }
            return new FgcTranslateInfo
            {
                Prefix = string.Empty,
                Separator = string.Empty,
                Args = finalArgs,
                Suffix = string.Empty,
            };
        }

        /// <summary>
        /// extract(quarter from x) yields a value from 1 to 4.
        /// </summary>
        public ITranslateInfo TranslateCalcQuarterFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);

            return new FgcTranslateInfo
            {
                  Prefix = "extract(quarter from ",
                  Separator = ",",
                  Args = list,
                  Suffix = ")",
                 
            };
        }

        /// <summary>
        /// The value is cast to numeric because PostgreSQL's two-argument round is defined for
        /// numeric. With no digit count it rounds to 0 places, so 2.5 gives 3.
        /// </summary>
        public ITranslateInfo TranslateCalcROUNDFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            List<string> finalArgs = new List<string>();
            if (list.Count > 1)
            {
                finalArgs.Add($"ROUND(cast({list[0]} as numeric), {list[1]})");
            }
            else
            {
                finalArgs.Add($"ROUND(cast(" + list[0] + " as numeric), 0)");
            }

            return new FgcTranslateInfo
            {
                Prefix = string.Empty,
                Separator = string.Empty,
                Args = finalArgs,
                Suffix = string.Empty,
            };
        }

        /// <summary>
        /// The unit in the third argument is compared upper-cased as a quoted literal, so 'y', 'm'
        /// and 'd' also match; at least three arguments are required. Year and month differences
        /// use calendar parts only: month 11 of one year to month 2 of the next gives 1*12 + (2-11)
        /// = 3 months. 'D' takes the day field of end minus start and is placed in the prefix with
        /// no arguments. Any other unit yields an empty fragment.
        /// </summary>
        public ITranslateInfo TranslateCalcDateDifFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            string text = string.Empty;
            string suffix = string.Empty;
            string separator = string.Empty;
            List<string> finalArgs=new List<string>();
            switch (list[2].ToUpper())
            {
                case "'Y'":
                    finalArgs.Add($" DATE_PART('year', {list[1]}) - DATE_PART('year', {list[0]})");
                    break;
                case "'M'":
                    string x = $" (DATE_PART('year', {list[1]}) - DATE_PART('year', {list[0]}) ) *12 +" +$"(DATE_PART('month', {list[1]}) - DATE_PART('month', {list[0]}))";
                    finalArgs.Add( x );
                    break;
                case "'D'":
                    text = $"date_part('day', {list[1]} - {list[0]} )";
                    break;
            }

            return new FgcTranslateInfo
            {
                Prefix = text,
                Separator = separator,
                Args = finalArgs,
                Suffix = suffix
            };
        }

        /// <summary>
        /// The swap turns the calc order ATAN2(x, y) into PostgreSQL's atan2(y, x).
        /// </summary>
        public ITranslateInfo TranslateCalcAtan2Function(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            list.Reverse(0, 2);
            return new FgcTranslateInfo
            {
                Prefix = "ATAN2(",
                Separator = ",",
                Args = list,
                Suffix = ")"
            };
        }

        /// <summary>
        /// extract(DAY from x) returns the day of the month.
        /// </summary>
        public ITranslateInfo TranslateCalcDayFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            list.Reverse(0, 1);
            return new FgcTranslateInfo
            {
                Prefix = "extract(DAY from ",
                Separator = ",",
                Args = list,
                Suffix = ")"
            };
        }

        /// <summary>
        /// Same pattern as the day and month translations, extracting the YEAR field.
        /// </summary>
        public ITranslateInfo TranslateCalcYearFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            list.Reverse(0, 1);
            return new FgcTranslateInfo
            {
                Prefix = "extract(YEAR from ",
                Separator = ",",
                Args = list,
                Suffix = ")"
            };
        }
        public ITranslateInfo TranslateCalcMonthFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            list.Reverse(0, 1);
            return new FgcTranslateInfo
            {
                Prefix = "extract(MONTH from ",
                Separator = ",",
                Args = list,
                Suffix = ")"
            };
        }
        /// <summary>
        /// AddDefaultValueToArgs is given index 1 and "1", which is the length position of
        /// LEFT(text, n).
        /// </summary>
        public ITranslateInfo TranslateCalcLeftFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            _sqlTranslator.AddDefaultValueToArgs(list, 1, "1");

            return new FgcTranslateInfo
            {
                Prefix = "LEFT(",
                Separator = ",",
                Args = list
            };
        }
        /// <summary>
        /// Ignores its arguments. now() returns a timestamp with time zone, and the ::timestamp
        /// cast drops the zone.
        /// </summary>
        public ITranslateInfo TranslateCalcNowFunction(IList<FgcSyntaxNode> expressionList)
        {
            return new FgcTranslateInfo
            {

                Prefix = "NOW(",  
                Suffix = ")::timestamp"
            };
        }
        /// <summary>
        /// CHAR_LENGTH counts characters rather than bytes.
        /// </summary>
        public ITranslateInfo TranslateCalcLenFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);

            return new FgcTranslateInfo
            {
                Prefix = " CHAR_LENGTH(",
                Args = list
            };
        }
        /// <summary>
        /// Maps to the comma form SUBSTRING(text, start, count), where start is 1-based.
        /// </summary>
        public ITranslateInfo TranslateCalcMidFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);

            return new FgcTranslateInfo
            {
                Prefix = " SUBSTRING(",
                Separator = ",",
                Args = list
            };
        }
        /// <summary>
        /// Uses the same default as TranslateCalcLeftFunction: index 1, the count, is given "1".
        /// </summary>
        public ITranslateInfo TranslateCalcRightFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            _sqlTranslator.AddDefaultValueToArgs(list, 1, "1");

            return new FgcTranslateInfo
            {
                Prefix = "RIGHT(",
                Separator = ",",
                Args = list
            };
        }
        /// <summary>
        /// An empty-string separator is placed first, which turns CONCAT_WS into a plain join.
        /// CONCAT_WS skips NULL arguments, so concatenating 'a', NULL and 'b' gives 'ab' rather
        /// than NULL.
        /// </summary>
        public ITranslateInfo TranslateCalcConcatenateFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = new List<string>();
            list.Add("''");
            list.AddRange(_sqlTranslator.GetTranslatedCalcExpressionList(expressionList));
            return new FgcTranslateInfo
            {
                Prefix = "CONCAT_WS(",
                Separator = ",",
                Args = list
            };
        }
        /// <summary>
        /// Keeps the context's default IF translation and only sets UsingOriginalFunctionInOdbc on
        /// it.
        /// </summary>
        public ITranslateInfo TranslateCalcIfFunction(IList<FgcSyntaxNode> expressionList)
        {
            ITranslateInfo info = _sqlTranslator.DefaultTranslateCalcIfFunction(expressionList);
            info.UsingOriginalFunctionInOdbc = true;
            return info;
        }
        /// <summary>
        /// PostgreSQL's random() returns a double from 0 inclusive to 1 exclusive.
        /// </summary>
        public ITranslateInfo TranslateCalcRANDFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> list = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            return new FgcTranslateInfo
            {
                Prefix = "RANDOM(",
                Separator = ",",
                Args = list
            };
        }

    }
}
