/*
 * Adapts formula translation to Azure Synapse by registering two handlers on the translator
 * context and mapping the LIST aggregate to STRING_AGG. Constants become SQL literals:
 * Unicode-quoted text, quoted logical values, and invariant-culture numbers. The date-difference
 * function becomes DATEDIFF with its interval unit moved to the front. A null context makes the
 * constructor return early, so nothing is registered.
 */
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace AzureSynapseDedicatedWrapper
{
    /// <summary>
    /// AzureSynapse的SqlTranslator，主要处理公式语法的翻译。
    /// </summary>
    public class AzureSynapseTranslator
    {
        private readonly ISqlTranslatorContext _sqlTranslator;

        public AzureSynapseTranslator(ISqlTranslatorContext sqlTranslator)
        {
            if (sqlTranslator == null)
            {
                return;
            }

            _sqlTranslator = sqlTranslator;
            _sqlTranslator.TranslateCalcConstantExpression = TranslateCalcConstantExpression;
            _sqlTranslator.TranslateCalcDateDifFunction = TranslateCalcDateDifFunction;
            // Each value is converted to NVARCHAR(max) before being joined with commas.
            _sqlTranslator.AggregationFunctionMap["LIST"] = "STRING_AGG(CONVERT(NVARCHAR(max), {0}), ',')";
        }

        public string TranslateCalcConstantExpression(FgcConstNode constNode)
        {
            if (constNode is FgcTextNode textNode)
                return $"N'{textNode.Value?.ToString().Replace("'", "''")}'";

            if (constNode is FgcLogicalNode logicalNode)
                return $"'{logicalNode.Value}'";

            if (constNode is FgcNumberNode numberNode)
                return Convert.ToString(numberNode.Value, CultureInfo.InvariantCulture);

            if (constNode is FgcErrorNode errorNode)
                return errorNode.Value.ToString();

            return string.Empty;
        }

        /// <summary>
        /// AzureSynapse 中的差值函数与 SqlServer 是一样的
        /// </summary>
        /// <param name="expressionList"></param>
        /// <returns></returns>
        public ITranslateInfo TranslateCalcDateDifFunction(IList<FgcSyntaxNode> expressionList)
        {
            List<string> args = _sqlTranslator.GetTranslatedCalcExpressionList(expressionList);
            string intervalType = string.Empty;
            // args[2] is the already translated unit literal, so both the N'…' and plain '…' forms
            // are matched after upper-casing. For example, N'm' maps to mm. An unknown unit leaves
            // the interval empty.
            switch (args[2].ToUpper())
            {
                case "N'Y'":
                case "'Y'":
                    intervalType = "yy";
                    break;
                case "N'M'":
                case "'M'":
                    intervalType = "mm";
                    break;
                case "N'D'":
                case "'D'":
                    intervalType = "dd";
                    break;
            }

            // DATEDIFF takes the unit first, so the arguments are reordered to unit, start, end.
            List<string> list = new List<string> { intervalType, args[0], args[1] };
            return new FgcTranslateInfo()
            {
                Prefix = "DATEDIFF(",
                Separator = ",",
                Args = list,
            };
        }
    }
}
