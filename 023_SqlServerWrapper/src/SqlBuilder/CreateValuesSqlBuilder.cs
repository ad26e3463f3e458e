/*
 * Breaks a column-to-value dictionary into parallel lists: wrapped column names, raw values,
 * inline literal assignments, positional parameter names @P0, @P1 and so on, and column=parameter
 * assignments. Getters render these lists as INSERT column and value lists or UPDATE SET text,
 * either with parameters or with inline literals, and GetInsertValuesParameters copies the
 * parameter map onto a command.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace SqlServerWrapper.SqlBuilder
{
    internal class CreateValuesSqlBuilder
    {
        private Dictionary<string,object> _value = new Dictionary<string,object>();

        private List<string> columns              = new List<string>();
        private List<object> values               = new List<object>();
        private List<string> valueExpression      = new List<string>();
        private List<string> valueExpressionWithParameters = new List<string>();
        private List<string> parameterList        = new List<string>();

        private Dictionary<string, object> valuesParameters = new Dictionary<string, object>();

        public CreateValuesSqlBuilder(Dictionary<string,object> value)
        {
            _value = value;

            if(value != null)
            {
                // Order matters: Initial fills columns and values, CreateParameterList needs the
                // value count, and the last two steps index parameterList by position. A null
                // dictionary leaves every list empty.
                Initial();
                CreateParameterList();
                CreateValueExpressionWithParameters();
                CreateValuesParameterList();
            }
        }

        private void CreateValuesParameterList()
        {
            // Index i pairs @Pi with the i-th value in the dictionary's enumeration order.
            for (int i = 0; i < parameterList.Count; i++)
            {
                valuesParameters.Add(parameterList[i], values[i]);
            }
        }

        private void CreateValueExpressionWithParameters()
        {
            for(int i = 0; i < columns.Count; i++)
            {
                valueExpressionWithParameters.Add(columns[i] + "=" + parameterList[i]);
            }
        }

        private void Initial()
        {
            foreach(var item in _value)
            {
                columns.Add(SqlServerDButilities.Instance.GetWrapperFullName(item.Key, null));
                values.Add(item.Value);
                // Literal form via Common.GetInsertFormatValue, e.g. the value Tom is written as
                // N'Tom'.
                valueExpression.Add(SqlServerDButilities.Instance.GetWrapperFullName(item.Key,null) +"="+ Common.GetInsertFormatValue(item.Value));
            }

        }

        public string GetValueSqlWithQuote(bool isParameterList = true)
        {
            if (isParameterList)
            {
                // Two values give (@P0,@P1); a null or empty dictionary gives null.
                if(parameterList.Count > 0)
                    return "(" + string.Join(",", parameterList) + ")";
            }
            else
            {
                // Same values rendered as inline literals, e.g. (N'a',1).
                if(parameterList.Count > 0)
                    return "(" + string.Join(",", values.Select(v => Common.GetInsertFormatValue(v))) + ")";
            }
            return null;
        }

        public string GetValueSql(bool isParameterList = true)
        {
            if (isParameterList)
            {
                if(parameterList.Count > 0)
                    return string.Join(",", parameterList);
            }
            else
            {
                // Joins quote-escaped value text with ',' separators, leaving the outermost quotes
                // to the caller.
                return string.Join("','", values.Select(v => v?.ToString().Replace("'", "''")));
            }
            // Reached in parameter mode with no parameters; the values list is then empty, so the
            // result is an empty string.
            return string.Join("','", values);
        }

        public string GetColumnSqlWithQuote()
        {
            // Returns null rather than () when there are no columns, so callers can omit the
            // column list.
            if(columns.Count > 0)
            return "(" + string.Join(",", columns) + ")";

            return null;
        }

        public string GetColumnSql()
        {
            return string.Join(",", columns);
        }

        public string GetColumnValueSqlWithQuote(bool isParameterList = true)
        {
            if (isParameterList)
            {
                // UPDATE SET text made of column=@P0 style pairs joined by commas.
                return string.Join(",", valueExpressionWithParameters);
            }
            else
            {
                return string.Join(",", valueExpression);
            }
            
        }

        /// <summary>
        /// Returns the internal dictionary itself, not a copy.
        /// </summary>
        public Dictionary<string,object> GetValuesParameter()
        {
            return valuesParameters;
        }

        public void GetInsertValuesParameters(SqlParameterCollection parameters)
        {
            Common.GetInsertValuesParameters(valuesParameters, parameters);
        }

        private void CreateParameterList()
        {
            for(int i=0; i<values.Count;i++)
            {
                parameterList.Add("@P" + i.ToString());                
            }
        }

    }
}
