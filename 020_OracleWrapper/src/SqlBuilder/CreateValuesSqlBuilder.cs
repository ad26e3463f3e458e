/*
 * Turns one column-to-value dictionary into the pieces of INSERT and UPDATE statements, both in
 * literal form and as :aN bind parameters. The constructor fills parallel lists in a fixed order:
 * first columns and values, then parameter names, then the col=:aN pairs, then the
 * parameter-to-value map. Later steps index the earlier lists by position, so that order is
 * required. The getters only join those lists. A null dictionary leaves every list empty.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System.Data;
using System.Linq;



namespace OracleWrapper.SqlBuilder
{
    public enum SelectValueOption
    {
        VALUES,
        SELECT,
        DEFAULT,
        WITH_PARAMERTERS
    }

    internal class CreateValuesSqlBuilder
    {
        /// <summary>
        /// Keeps each value with its raw dictionary key, so the position i of a value matches
        /// column i and parameter :ai.
        /// </summary>
        private class ValueModel
        {
            public object? Value { get; set; }
            public string ColName { get; set; }
        }
        #region 
        private Dictionary<string, object> _value = new Dictionary<string, object>();
        private List<string> columns = new List<string>();
        private List<ValueModel> values = new List<ValueModel>();
        private List<string> valueExpression = new List<string>();
        private List<string> valueExpressionWithParameters = new List<string>();
        /// <summary>
        /// Holds :a0, :a1 and so on, one per value in dictionary order, and is aligned with columns
        /// and values.
        /// </summary>
        private List<string> parameterList = new List<string>();
        private Dictionary<string, object> valuesParameters = new Dictionary<string, object>();

        /// <summary>
        /// Maps each parameter name to the unquoted dictionary key, e.g. :a1 to Age for {Name:"x",
        /// Age:3}.
        /// </summary>
        private Dictionary<string, string> parameterColNames = new Dictionary<string, string>();
        #endregion

        public CreateValuesSqlBuilder(Dictionary<string, object?> value)
        {
            _value = value;
            if (value != null)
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
                columns.Add( OracleDBUtilities.Instance.GetObjectNameWithSeparator(item.Key));
                values.Add(new ValueModel() { Value = item.Value, ColName = item.Key });
                valueExpression.Add(OracleDBUtilities.Instance.GetObjectNameWithSeparator(item.Key) + "=" +  Common.GetInsertFormatValue(item.Value, null) ) ;
            }
        }

        /// <summary>
        /// Returns a parenthesized list, either the parameter names, e.g. (:a0,:a1), or the values
        /// rendered by Common.GetInsertFormatValue. It returns null when there are no values, so
        /// callers can test for an empty row.
        /// </summary>
        public string? GetValueSqlWithQuote(bool isParameterList = true)
        {
            if (isParameterList)
            {
                if (parameterList.Count > 0)
                    return $"({string.Join(",", parameterList)})";
            }
            else
            {
                if (parameterList.Count > 0)
                    return $"({string.Join(",", values.Select(a => Common.GetInsertFormatValue(a.Value, null)))})";
            }
            return null;
        }

        /// <summary>
        /// With parameters it returns :a0,:a1 without parentheses. Otherwise, or when the list is
        /// empty, it joins raw values with ',' and doubles single quotes. For example, a and b'c
        /// give a','b''c, and no values give an empty string.
        /// </summary>
        public string? GetValueSql(bool isParameterList = true)
        {
            if (isParameterList)
            {
                if (parameterList.Count > 0)
                    return $"{string.Join(",", parameterList)}";
            }
            return $"{string.Join("','", values.Select(a => a.Value?.ToString().Replace("'", "''")))}";
        }

        /// <summary>
        /// Parenthesized column list, or null when empty. GetColumnSql instead returns the bare
        /// list, which is an empty string when there are no columns.
        /// </summary>
        public string? GetColumnSqlWithQuote()
        {
            if (columns.Count > 0)
                return $"({string.Join(",", columns)})";
            return null;
        }

        public string? GetColumnSql()
        {
            return $"{string.Join(",", columns)}";
        }

        /// <summary>
        /// Yields an UPDATE SET list such as Name=:a0,Age=:a1, or the literal form built by Initial
        /// when isParameterList is false.
        /// </summary>
        public string? GetColumnValueSqlWithQuote(bool isParameterList = true)
        {
            if (isParameterList)
            {
                return $"{string.Join(",", valueExpressionWithParameters)}";
            }
            else
            {
                return $"{string.Join(",", valueExpression)}";
            }
        }

        /// <summary>
        /// Returns the builder's own dictionary rather than a copy, so changes a caller makes are
        /// seen by GetInsertValuesParameters.
        /// </summary>
        public Dictionary<string,object> GetValuesParameter()
        {
            return valuesParameters;
        }
        public Dictionary<string, string> GetParameterColNames()
        {
            return parameterColNames;
        }
        /// <summary>
        /// 获取插入参数的集合
        /// </summary>
        /// <param name="parameters">参数集合</param>
        public void GetInsertValuesParameters(OracleParameterCollection parameters ,Dictionary<string,string>parameterColNames,Dictionary<string, string>typeDic)
        {
            // Hands the :aN value map to Common, together with the caller's name and type maps, to
            // fill the command's parameter collection.
            Common.GetInsertValuesParameters(valuesParameters, parameters, parameterColNames, typeDic);
        }
        /// <summary>
        /// Numbers parameters by position in values, so it must run after Initial has filled that
        /// list.
        /// </summary>
        private void CreateParameterList()
        {
            for (int i = 0; i < values.Count; i++)
            {
                var tmpName = ":a" + i.ToString();
                parameterList.Add(tmpName);
                parameterColNames.Add(tmpName, values[i].ColName ); 
            }
            
        }
    }
}
