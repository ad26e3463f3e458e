/*
 * Prepares the parts of a statement from one column-to-value map. The constructor fills parallel
 * lists in the map's order: wrapped column names, raw values and literal assignments, then
 * @P0..@Pn parameter names, name=parameter assignments and a name-to-value parameter map. All
 * these lists are indexed alike, so the build steps must run in the constructor's order. The
 * getters return the columns, values or assignments in literal or parameter form.
 * GetInsertValuesParameters hands the parameter map to the shared helper to fill a
 * SqlParameterCollection.
 */
using Microsoft.Data.SqlClient;

namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    /// <summary>
    /// 构建insert时所有的values内的所有值
    /// </summary>
    internal class CreateValuesSqlBuilder
    {
        /// <summary>
        /// The map the lists are built from.
        /// </summary>
        readonly Dictionary<string, object> _value;
        readonly List<string> columns = new List<string>();
        readonly List<object> values = new List<object>();
        readonly List<string> valueExpression = new List<string>();
        readonly List<string> valueExpressionWithParameters = new List<string>();
        readonly List<string> parameterList = new List<string>();
        readonly Dictionary<string, object?> valuesParameters = new Dictionary<string, object?>();
        /// <summary>
        /// A null map skips every build step, so the getters then return empty text or null.
        /// </summary>
        public CreateValuesSqlBuilder(Dictionary<string, object> value)
        {
            _value = value;
            if (value != null)
            {
                Initial();
                // Parameter names depend on the value count, so they are made after Initial and
                // before the steps that pair them with columns and values.
                CreateParameterList();
                CreateValueExpressionWithParameters();
                CreateValuesParameterList();
            }
        }
        private void CreateValuesParameterList()
        {
            for (int i = 0; i < parameterList.Count; i++)
            {
                valuesParameters.Add(parameterList[i], values[i]);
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
                columns.Add(AzureSynapseDButilities.Instance.GetWrapperFullName(item.Key));
                values.Add(item.Value);
                valueExpression.Add(AzureSynapseDButilities.Instance.GetWrapperFullName(item.Key) + "=" + Common.GetInsertFormatValue(item.Value));
            }
        }
        public string? GetValueSqlWithQuote(bool isParameterList = true)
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
                    return "(" + string.Join(",", values.Select(v => Common.GetInsertFormatValue(v))) + ")";
                }
            }

            return null;
        }
        /// <summary>
        /// Parameters are joined with ","; values are joined with "','", so the caller supplies
        /// their outer quotes.
        /// </summary>
        public string GetValueSql(bool isParameterList = true)
        {
            if (isParameterList && parameterList.Count > 0)
            {
                return string.Join(",", parameterList);
            }

            // Also reached when the parameter form is asked for but the map is empty, which yields
            // an empty string. Single quotes inside values are doubled, and a null value joins as
            // empty text.
            return string.Join("','", values.Select(v => v?.ToString()?.Replace("'", "''")));
        }
        /// <summary>
        /// Returns null when there are no columns, which matches GetValueSqlWithQuote.
        /// </summary>
        public string? GetColumnSqlWithQuote()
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
        public string GetColumnValueSqlWithQuote(bool isParameterList = true)
        {
            if (isParameterList)
            {
                return string.Join(",", valueExpressionWithParameters);
            }
            return string.Join(",", valueExpression);
        }
        /// <summary>
        /// Returns the internal map itself, so changes the caller makes show up in later parameter
        /// filling.
        /// </summary>
        public Dictionary<string, object> GetValuesParameter()
        {
            return valuesParameters;
        }
        public void GetInsertValuesParameters(SqlParameterCollection parameters)
        {
            Common.GetInsertValuesParameters(valuesParameters, parameters);
        }
        private void CreateParameterList()
        {
            for (int i = 0; i < values.Count; i++)
            {
                // Names are positional: the i-th value gets @Pi.
                parameterList.Add("@P" + i.ToString());
            }
        }
    }
}
