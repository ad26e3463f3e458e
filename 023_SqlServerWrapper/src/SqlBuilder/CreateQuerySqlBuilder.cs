/*
 * Turns a list of column-to-value dictionaries into a WHERE expression: pairs within one
 * dictionary are joined with and, dictionaries are joined with or, and non-null values become
 * numbered @QP parameters. The constructor builds the expression once; GetQuerySqlWithQuote then
 * adds the collected parameters to a command's collection and returns the text.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace SqlServerWrapper.SqlBuilder
{
    internal class CreateQuerySqlBuilder
    {
        private string expressionStr;
        private List<Dictionary<string, object>> _query = new List<Dictionary<string, object>>();
        private Dictionary<string, object> valuesParameters = new Dictionary<string, object>();

        public CreateQuerySqlBuilder(List<Dictionary<string, object>> query)
        {
            _query = query;

            if(query != null)
            {
                Initial();
            }
        }

        private void Initial()
        {
            // The counter spans all dictionaries, so names stay unique across or-groups: two
            // groups with one value each give @QP0 and @QP1.
            int parameterCount = 0;

            List<string> orByExpression = new List<string>();
            foreach (var oneQuery in _query)
            {
                List<string> andByExpression = new List<string>();
                foreach (var item in oneQuery)
                {
                    string parameterStr = "@QP" + parameterCount.ToString();
                    // A null value is tested with IS NULL and takes no parameter, so the counter
                    // does not advance.
                    if(item.Value == null)
                    {
                        andByExpression.Add(SqlServerDButilities.Instance.GetWrapperFullName(item.Key, null) + "is NULL");
                        continue;
                    }
                    else
                    {
                        andByExpression.Add(SqlServerDButilities.Instance.GetWrapperFullName(item.Key,null) + "= " + parameterStr);

                        valuesParameters.Add(parameterStr, item.Value);

                        parameterCount++;                        
                    }



                }
                orByExpression.Add(string.Join(" and ", andByExpression));
            }

            // Parentheses are added only for two or more groups, so each and-group stays intact
            // under or.
            if(orByExpression.Count > 1)
            {
                orByExpression = orByExpression.Select(i => "(" + i + ")").ToList();
            }
            expressionStr = string.Join(" or ", orByExpression);

        }

        /// <summary>
        /// Each call adds every collected parameter to the given collection; a null query leaves
        /// the expression null and adds nothing.
        /// </summary>
        public string GetQuerySqlWithQuote(SqlParameterCollection parameters)
        {
            foreach (var valuesParameter in valuesParameters)
            {
                parameters.AddWithValue(valuesParameter.Key, valuesParameter.Value);
            }
            return expressionStr;
        }

            
    }
}
