/*
 * Turns a column-to-value dictionary into the SQL fragments for INSERT and UPDATE statements, in
 * both parameterized and literal form. The constructor fills several parallel lists in one pass
 * over the dictionary. Index i in columns, values, parameterList and the expression lists
 * therefore always refers to the same entry, and the getters only read these lists. With a null
 * dictionary every list stays empty.
 */
namespace HanaDbWrapper
{
    internal class CreateValuesSqlBuilder
    {
        private Dictionary<string, object> _value = new Dictionary<string, object>();
        private List<string> columns = new List<string>();
        private List<ValueModel> values = new List<ValueModel>();
        private List<string> valueExpression = new List<string>();
        private List<string> valueExpressionWithParameters = new List<string>();
        private List<string> parameterList = new List<string>();
        private Dictionary<string, object> valuesParameters = new Dictionary<string, object>();
        private Dictionary<string, string> parameterColNames = new Dictionary<string, string>();

        /// <summary>
        /// The order of steps matters: Initial must fill values before CreateParameterList numbers
        /// them, and the last two steps read parameterList. Example: {"A":1,"B":"x"} gives
        /// parameters :p0 and :p1, expressions A=:p0 and B=:p1 with names wrapped by
        /// GetObjectNameWithSeparator, and the map {:p0→1, :p1→"x"}.
        /// </summary>
        public CreateValuesSqlBuilder(Dictionary<string, object> value)
        {
            _value = value;
            if(value != null)
            {
                Initial();
                CreateParameterList();
                CreateValueExpressionWithParameters();
                CreateValuesParameterList();
            }            
        }

        private void CreateValuesParameterList()
        {
            for (int i = 0; i < parameterList.Count; i++)
            {
                valuesParameters.Add(parameterList[i], values[i].Value);
            }
        }

        private void CreateValueExpressionWithParameters()
        {
            for (int i = 0; i < columns.Count; i++)
            {
                valueExpressionWithParameters.Add(columns[i] + "=" + parameterList[i]);
            }
        }

        private void Initial()
        {
            foreach (var item in _value)
            {
                columns.Add(HanaDbUtilities.Instance.GetObjectNameWithSeparator(item.Key));
                values.Add(new ValueModel { Value = item.Value, ColName = item.Key });
                valueExpression.Add(HanaDbUtilities.Instance.GetObjectNameWithSeparator(item.Key) + "=" + HanaDbUtilities.Instance.GetInsertFormatValue(item.Value));
            }
        }

        /// <summary>
        /// Returns a parenthesized list such as "(:p0,:p1)", or with false the formatted literals.
        /// parameterList and values always have equal counts, so either branch returns null for an
        /// empty input.
        /// </summary>
        public string GetValueSqlWithQuote(bool isParameterList = true)
        {
            if (isParameterList)
            {
                if (parameterList.Count > 0)
                {
                    return "(" + string.Join(",", parameterList) + ")";
                }
            }
            else
            {
                if (parameterList.Count > 0)
                {
                    // Values are formatted as insert literals before joining.
                    return "(" + string.Join(",", values.Select(a => HanaDbUtilities.Instance.GetInsertFormatValue(a.Value))) + ")";
                }
            }
            return null;
        }

        public string GetValueSql(bool isParameterList = true)
        {
            if(isParameterList && parameterList.Count > 0)
            {
                // Parameters take no quotes; only the values below are joined with "','" for
                // callers that wrap the result in single quotes.
                return string.Join(",", parameterList);
            }
            // Single quotes inside each value are doubled, so O'Neil becomes O''Neil. For values 1
            // and "O'Neil" the result is 1','O''Neil. With no entries this yields an empty string
            // rather than null.
            return string.Join("','", values.Select(a => Convert.ToString(a.Value).Replace("'", "''")));
        }

        public string GetColumnSqlWithQuote()
        {
            if (columns.Count > 0)
            {
                return "(" + string.Join(",", columns) + ")";
            }
            return null;
        }

        public string GetColumnSql()
        {
            return string.Join(",", columns);
        }

        /// <summary>
        /// Yields the SET-style list, such as A=:p0,B=:p1 with parameters, or A=&lt;formatted
        /// literal&gt; without them.
        /// </summary>
        public string GetColumnValueSqlWithQuote(bool isParameterList = true)
        {
            if (isParameterList)
            {
                return string.Join(",", valueExpressionWithParameters);
            }
            return string.Join(",", valueExpression);
        }

        public Dictionary<string,object> GetValuesParameter()
        {
            return valuesParameters;
        }

        public Dictionary<string,string> GetParameterColNames()
        {
            return parameterColNames;
        }

        /// <summary>
        /// Parameter names are numbered from zero in dictionary order, and parameterColNames maps
        /// each one back to its unwrapped column key.
        /// </summary>
        private void CreateParameterList()
        {
            for (int i = 0; i < values.Count; i++)
            {
                var parameterName = ":p" + i;
                parameterList.Add(parameterName);
                parameterColNames.Add(parameterName, values[i].ColName);
            }
        }

        private class ValueModel
        {
            public object Value { get; set; }
            public string ColName { get; set; }
        }
    }
}
