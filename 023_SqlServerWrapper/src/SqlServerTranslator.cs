/*
 * Plugs SQL Server translation of calculation formulas into the translator context: constant
 * literals, the DATEDIF function and the LIST aggregation. The constructor registers these on the
 * context and registers nothing when the context is null. LIST becomes a FOR XML PATH
 * concatenation in which each value is prefixed with a comma, and STUFF then removes the first
 * character so the list does not start with one.
 */
using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Globalization;
using System;

namespace SqlServerWrapper
{
    public class SqlServerTranslator
    {
        ISqlTranslatorContext _sqlTranslator ;

        public SqlServerTranslator(ISqlTranslatorContext sqlTranslator)
        {
            if (sqlTranslator is null)
            {
                return;
            }
            _sqlTranslator = sqlTranslator;
            _sqlTranslator.TranslateCalcConstantExpression = TranslateCalcConstantExpression;
            _sqlTranslator.TranslateCalcDateDifFunction = TranslateCalcDateDifFunction;

            // {0} is the aggregated expression; each value becomes ',' followed by its text cast
            // to NVARCHAR(MAX).
            _sqlTranslator.AggregationFunctionMap["LIST"] = "DISTINCT ','" + " + CAST({0} as NVARCHAR(MAX))";
            _sqlTranslator.CombineLISTAggregationSQL = CombineLISTAggregationSQL;

            DBTranslateHelper.VisitCustomTranslateFunctions<SqlServerTranslator>(_sqlTranslator.OtherCustomFunctions, this);
        }

        public string CombineLISTAggregationSQL(string selectSQL, string fromSQL, string leftJoinSQL, string whereSQL)
        {
            if (string.IsNullOrEmpty(whereSQL))
            {                
                // STUFF(..., 1, 1, '') deletes the single character at position 1; for ,a,b the
                // result is a,b.
                return $"DISTINCT STUFF(({selectSQL} {fromSQL} {leftJoinSQL} {whereSQL} FOR XML PATH('')), 1, 1, '')";
            }
            return $"STUFF(({selectSQL} {fromSQL} {leftJoinSQL} {whereSQL} FOR XML PATH('')), 1, 1, '')";
        }

        public string TranslateCalcConstantExpression(FgcConstNode constNode)
        {
            switch (constNode)
            {
                case FgcTextNode textNode:
                    //SqlServer中使用N'字符串'，而不是'字符串'来表示Unicode字符串
                    return string.Format("N'{0}'", textNode.Value?.ToString()?.Replace("'", "''"));
                case FgcLogicalNode logicalNode:
                    // Logical values are emitted quoted, as their .NET text.
                    return string.Format("'{0}'", logicalNode.Value);
                case FgcNumberNode numberNode:
                    // Invariant culture keeps '.' as the decimal separator, so 1.5 stays 1.5 under
                    // any locale.
                    return Convert.ToString(numberNode.Value, CultureInfo.InvariantCulture);
                case FgcErrorNode errorNode:
                    return errorNode.Value.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 转译函数DATEDIF
        /// </summary>
        /// <param name="expressionList">函数参数</param>
        /// <returns></returns>
        public ITranslateInfo TranslateCalcDateDifFunction(IList<FgcSyntaxNode> expressionList)
        {
            /*
             * 表中的插入数据：FORGUNCY_DATEDIF("2017/5/20"，"2017/6/20","M")
             * 1）工作表中： FORGUNCY_DATEDIF(B2，D2，"D")；
             * 2）SQLServer：DATEDIFF(dd,B2,D2)
             * 3）工作表单元格计算的结果：31
             */
            var args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);

            string countType = string.Empty;
            // The unit argument arrives already translated, so a text constant comes as N'M' from
            // TranslateCalcConstantExpression; the quoted form without N is accepted too. An
            // unknown unit leaves countType empty.
            switch (args[2].ToUpper())
            {
                case "N'Y'":
                case "'Y'":
                    countType = "yy";
                    break;
                case "N'M'":
                case "'M'":
                    countType = "mm";
                    break;
                case "N'D'":
                case "'D'":
                    countType = "dd";
                    break;
                default:
                    break;
            }

            // DATEDIFF takes the unit first, so the formula's arguments in the order start, end,
            // unit are reordered to unit, start, end.
            List<string> translatedArgs = new List<string>();
            translatedArgs.Add(countType);
            translatedArgs.Add(args[0]);
            translatedArgs.Add(args[1]);

            return new FgcTranslateInfo
            {
                Prefix = "DATEDIFF(",
                Separator = ",",
                Args = translatedArgs
            };
        }
    }
}
