/*
 * Turns a list of column-to-value condition rows into a parameterized WHERE expression. Conditions
 * inside a row are joined with and, and the rows are joined with or. The constructor builds the
 * text and the parameter values once. GetQuerySqlWithQuote then copies those values into a
 * command's parameter collection and returns the text.
 */
using System.Collections.Generic;
using System.Linq;

namespace MySql
{
    internal class CreateQuerySqlBuilder
    {
        private List<Dictionary<string, object>> _query = new List<Dictionary<string, object>>();
        private string expressionStr = "";
        private Dictionary<string, object> valuesParameters= new Dictionary<string, object>();
        public CreateQuerySqlBuilder(List<Dictionary<string, object>> query)
        {
            _query = query;
            // A null query leaves the expression empty and stores no parameters.
            if (query != null)
            {
                Initial();
            }
        }
        private void Initial()
        {
            int count = 0;

            var expressionStrList = new List<string> ();    
            foreach (var rowconditions in _query)
            {
                var expressionStrList2 = new List<string>();
                foreach (var item in rowconditions)
                {
                    var searchkey = "@QP" + count.ToString();
                    if (item.Value == null)
                    {
                        expressionStrList2.Add(MySqlDButilities.Instance.GetObjectNameWithSeparator(item.Key) + "is NULL");
                    }
                    else
                    {
                        expressionStrList2.Add(MySqlDButilities.Instance.GetObjectNameWithSeparator(item.Key) + "= " + searchkey);
                        valuesParameters.Add(searchkey, item.Value);
                        count++;
                    }
                }
                expressionStrList.Add(string.Join(" and ", expressionStrList2));
            }
            if (expressionStrList.Count > 1)
            {
                expressionStrList = expressionStrList.Select(i => "(" + i + ")").ToList();
            }
            expressionStr = string.Join(" or ", expressionStrList);
        }
        public string GetQuerySqlWithQuote(MySqlConnector.MySqlParameterCollection parameters)
        {
            foreach (var param in valuesParameters)
            {
                parameters.AddWithValue(param.Key, param.Value);
            }
            return expressionStr;
        }
    }
}
