/*
 * Builds a WHERE expression in disjunctive form from a list of column-to-value maps: entries
 * inside one map are joined with and, and the maps are joined with or. Values become OleDb
 * parameters. GetQuerySqlWithQuote adds them to a command's collection and returns the expression,
 * which the constructor builds once. A null list leaves the expression empty and adds no
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using static TiberoDbWrapper.TiberoDButilities;

namespace TiberoDbWrapper
{
    internal class CreateQuerySqlBuilder
    {
        List<Dictionary<string, object>> _query = new List<Dictionary<string, object>>();
        string expressionStr = "";
        Dictionary<string, object> valuesParameters = new Dictionary<string, object>();

        public CreateQuerySqlBuilder(List<Dictionary<string, object>> query)
        {
            this._query = query;
            if (query != null)
            {
                Initial();
            }
        }

        /// <summary>
        /// Parameter names :aq0, :aq1 and so on count only non-null values, because a null becomes
        /// an is NULL test with no parameter. For example, [{A:1,B:null},{A:2}] gives, in outline,
        /// (A = :aq0 and B is NULL) or (A = :aq1). Parentheses are added only when there are two or
        /// more maps.
        /// </summary>
        void Initial()
        {
            int i = 0;
            var dnfList = new List<string>();
            foreach (var dr in _query)
            {
                var items = new List<string>();
                foreach (var item in dr)
                {
                    var _id = ":aq" + i.ToString();
                    if (item.Value == null)
                    {
                        items.Add(Instance.GetObjectNameWithSeparator(item.Key) + "is NULL");
                    }
                    else
                    {
                        items.Add(Instance.GetObjectNameWithSeparator(item.Key) + "= " + _id);
                        valuesParameters.Add(_id, item.Value);
                        i++;
                    }
                }
                dnfList.Add(String.Join(" and ", items));
            }
            if (dnfList.Count > 1)
            {
                dnfList = dnfList.Select(i => "(" + i + ")").ToList();
            }
            expressionStr = String.Join(" or ", dnfList);
        }


        public string GetQuerySqlWithQuote(OleDbParameterCollection parameters)
        {
            foreach (var item in valuesParameters)
            {
                parameters.AddWithValue(item.Key, item.Value);
            }
            return expressionStr;
        }
    }
}
