/*
 * Turns a list of column-to-value dictionaries into an Oracle condition with bind parameters. The
 * constructor builds the condition text and the parameter map once, so later changes to the list
 * are not seen. GetQuerySqlWithQuote then hands both to a command. Each dictionary becomes an AND
 * group, and the groups are joined by OR.
 */
using System.Collections.Generic;
using System.Linq;
using Oracle.ManagedDataAccess.Client;

namespace OracleWrapper.SqlBuilder
{
    internal class CreateQuerySqlBuilder
    {
        private List<Dictionary<string, object?>> _query = new List<Dictionary<string, object?>>();
        private string? expressionStr;

        private Dictionary<string, object?> valuesParameters = new Dictionary<string, object?>();


        public CreateQuerySqlBuilder(List<Dictionary<string, object?>> query)
        {
            _query = query;
            if (query != null)
            {
                Initial();
            }
        }

        private void Initial()
        {
            int i = 0;
            List<string> queryList = new List<string>();
            foreach (var item in _query)
            {
                List<string> queryExpression = new List<string>();
                foreach (var expression in item)
                {
                    // One counter is shared by all dictionaries and advances only for non-null
                    // values, so parameter names stay unique and gapless. A null value becomes an
                    // IS NULL test and binds no parameter.
                    var parameterNames = ":aq" + i.ToString();
                    if (expression.Value == null)
                    {
                        queryExpression.Add(OracleDBUtilities.Instance.GetObjectNameWithSeparator(expression.Key) + "is NULL");
                    }
                    else
                    {
                        queryExpression.Add(OracleDBUtilities.Instance.GetObjectNameWithSeparator(expression.Key) + "= " + parameterNames);
                        valuesParameters.Add(parameterNames, expression.Value);
                        i++;
                    }
                }
                queryList.Add(string.Join(" and ", queryExpression));

            }
            // Groups are wrapped in parentheses only when there are several. For example,
            // [{A:1},{A:2,B:3}] gives (A= :aq0) or (A= :aq1 and B= :aq2), with each name passed
            // through GetObjectNameWithSeparator.
            if (queryList.Count > 1)
            {
                queryList = queryList.Select(i => "(" + i + ")").ToList();
            }
            expressionStr = string.Join(" or ", queryList);
        }

        /// <summary>
        /// Each call adds the stored parameters to the collection again. The text is null when the
        /// builder was given a null list.
        /// </summary>
        public string GetQuerySqlWithQuote(OracleParameterCollection parameters)
        {
            foreach (var item in valuesParameters)
            {
                parameters.Add(item.Key,item.Value);
            }
            return expressionStr;
        }
    }
}
