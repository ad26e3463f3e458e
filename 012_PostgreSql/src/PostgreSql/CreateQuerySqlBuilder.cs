/*
 * Turns a list of column-to-value maps into a boolean SQL expression plus its parameter values.
 * Within one map the conditions are joined with "and", and the maps are joined with "or". Each
 * map's group is wrapped in parentheses when there is more than one map. The constructor does all
 * the work. GetQuerySqlWithQuote then copies the stored values into an Npgsql parameter collection
 * and returns the expression text.
 */
using System.Collections.Generic;
using System.Linq;
using Npgsql;


namespace PostgreSql
{
    internal class CreateQuerySqlBuilder
    {
        private List<Dictionary<string, object>> _query = new List<Dictionary<string, object>>();
        private string expressionStr = "";
        private Dictionary<string, object> valuesParameters = new Dictionary<string, object>();

        public CreateQuerySqlBuilder(List<Dictionary<string, object>> query)
        {
            _query = query;
            // A null query skips Initial, so the expression stays empty and no parameters are
            // stored.
            if(query!=null)
            {
                Initial();
            }
        }

        private void Initial()
        {
            int parameterIndex = 0;
            var stringList = new List<string>();
            foreach(var item in _query)
            {
                var innerListStr = new List<string>();
                foreach(var inneritem in item)
                {
                    // The counter advances only for non-null values, so parameter names stay
                    // contiguous. For example, [{a:1, b:null}, {a:2}] yields (a= @QP0 and b is
                    // NULL) or (a= @QP1), with the names quoted.
                    string quoteName = "@QP" + parameterIndex;

                    if(inneritem.Value == null)
                    {
                        // A null value becomes an IS NULL test with no parameter, because
                        // comparing with = NULL would never match.
                        innerListStr.Add(NpgsqlDButilities.Instance.GetObjectNameWithSeparator(inneritem.Key) + "is NULL");
                    }
                    else
                    {
                        innerListStr.Add(NpgsqlDButilities.Instance.GetObjectNameWithSeparator(inneritem.Key) + "= " + quoteName);
                        valuesParameters.Add(quoteName,inneritem.Value);
                        parameterIndex++;
                    }
                }
                stringList.Add(string.Join(" and ",innerListStr));
            }
            if(stringList.Count > 1)
            {
                stringList = stringList.Select(i => "(" + i + ")").ToList();
            }
            expressionStr = string.Join(" or ", stringList);
        }

        public string GetQuerySqlWithQuote(NpgsqlParameterCollection parameters)
        {
            foreach (var item in valuesParameters)
            {
                // Each call adds every stored name/value pair to the given collection.
                parameters.AddWithValue(item.Key, item.Value);
            }
           return expressionStr;
        }
    }
}
