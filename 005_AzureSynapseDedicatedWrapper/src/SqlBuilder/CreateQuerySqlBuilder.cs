/*
 * Turns a list of column-to-value maps into a parameterized WHERE expression. Each map becomes an
 * AND of equality tests, and the maps are ORed together. The constructor builds both the
 * expression text and the parameter values at once. GetQuerySqlWithQuote then copies those values
 * into a SqlParameterCollection and returns the text, so the names and values stay in step.
 */
using System.Data;
using Microsoft.Data.SqlClient;

namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    internal class CreateQuerySqlBuilder
    {
        readonly List<Dictionary<string, object>> _query;
        private string expressionStr;
        readonly Dictionary<string, object?> valuesParameters = new Dictionary<string, object?>();
        public CreateQuerySqlBuilder(List<Dictionary<string, object>> query)
        {
            _query = query;
            if (query != null)
            {
                Initial();
            }
        }
        private void Initial()
        {
            // The counter runs across all maps, so parameter names are unique in the whole
            // expression. It advances only for non-null values.
            int num = 0;
            List<string> sublist = new List<string>();
            foreach (Dictionary<string, object> dictionary in _query)
            {
                var list = new List<string>();
                foreach (var item in dictionary)
                {
                    string text = "@QP" + num.ToString();
                    // A null value becomes an IS NULL test and takes no parameter.
                    if (item.Value == null)
                    {
                        list.Add(AzureSynapseDButilities.Instance.GetWrapperFullName(item.Key) + "is NULL");
                        continue;
                    }

                    list.Add(AzureSynapseDButilities.Instance.GetWrapperFullName(item.Key) + "= " + text);
                    valuesParameters.Add(text, item.Value);
                    num++;
                }
                sublist.Add(string.Join(" and ", list));
            }
            // With several maps, each group is put in parentheses so AND binds inside it. For
            // example, two one-key maps give (A= @QP0) or (B= @QP1), with A and B the wrapped
            // names.
            if (sublist.Count > 1)
            {
                sublist = sublist.Select(i => "(" + i + ")").ToList();
            }
            expressionStr = string.Join(" or ", sublist);
        }
        public string GetQuerySqlWithQuote(SqlParameterCollection parameters)
        {
            foreach (var item in valuesParameters)
            {
                parameters.AddWithValue(item.Key, item.Value);
            }
            return expressionStr;
        }
    }
}
