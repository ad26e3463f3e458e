/*
 * Breaks one column-to-value dictionary into aligned pieces for INSERT and UPDATE statements:
 * quoted columns, @P parameter names, raw values, and "col=@Pn" or "col=literal" expressions. The
 * constructor runs four steps in order. Initial fills the columns, values and literal expressions
 * in the dictionary's enumeration order. CreateParameterList derives one name per value. The last
 * two steps pair those names with columns and values by index. The getters only read these lists,
 * so a null dictionary leaves every list empty.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace PostgreSql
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
        /// <summary>
        /// Maps each parameter name to its unquoted column name. GetInsertValuesParameters passes
        /// this map, together with typeDic, to Common.
        /// </summary>
        private Dictionary<string, string> parameterColNames = new Dictionary<string, string>();

        class ValueModel
        {
            public object Value { get; set; }

            public string ColName { get; set; }
        }

        public CreateValuesSqlBuilder(Dictionary<string, object> value)
        {
            _value = value;
            if (value != null)
            {
                // The order matters: CreateParameterList needs values filled, and the next two
                // steps index parameterList by the same positions as columns and values.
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
                // Example: {"Name":"x","Age":3} gives the quoted Name=@P0 and the quoted Age=@P1.
                valueExpressionWithParameters.Add(columns[i] + "=" + parameterList[i]);
            }
        }

        private void Initial()
        {
            foreach (var item in _value)
            {
                columns.Add(NpgsqlDButilities.Instance.GetObjectNameWithSeparator(item.Key));
                values.Add(new ValueModel() { Value = item.Value, ColName = item.Key });
                // This literal form is returned by GetColumnValueSqlWithQuote(false), with the
                // value written inline instead of as a parameter.
                valueExpression.Add(NpgsqlDButilities.Instance.GetObjectNameWithSeparator(item.Key) + "=" + Common.GetInsertFormatValue(item.Value));

            }
        }

        public string GetValueSqlWithQuote(bool isParameterList = true)
        {
            if (isParameterList)
            {
                // With two values this returns "(@P0,@P1)". parameterList always has as many
                // entries as values, so the count check also covers the literal branch.
                if (parameterList.Count > 0) return "(" + string.Join(",", parameterList) + ")";
            }
            else
            {
                // Values are formatted as insert literals before joining.
                if (parameterList.Count > 0) return "(" + string.Join(",", values.Select(a => Common.GetInsertFormatValue(a.Value))) + ")";
            }

            // A null or empty dictionary gives null, not "()".
            return null;

        }

        public string GetValueSql(bool isParameterList = true)
        {
            // Parameters take no quotes. For values the caller supplies the outer quotes; only the
            // inner "','" separators are added here.
            if (isParameterList && parameterList.Count > 0) return string.Join(",", parameterList);
            // Single quotes inside values are doubled. For example, x and O'Neil give x','O''Neil.
            // A null value joins as an empty entry.
            return string.Join("','", values.Select(a => a.Value?.ToString().Replace("'", "''")));
        }

        public string GetColumnSqlWithQuote()
        {
            // Returns null when there are no columns, while GetColumnSql returns an empty string.
            if (columns.Count > 0) return "(" + string.Join(",", columns) + ")";
            return null;
        }

        public string GetColumnSql()
        {
            return string.Join(",", columns);
        }

        public string GetColumnValueSqlWithQuote(bool isParameterList = true)
        {
            if (isParameterList) return string.Join(",", valueExpressionWithParameters);
            return string.Join(",", valueExpression);
        }

        public Dictionary<string, object> GetValuesParameter()
        {
            // Returns the builder's own dictionary, so any change the caller makes is seen by
            // later calls.
            return valuesParameters;
        }

        public Dictionary<string, string> GetParameterColNames()
        {
            return parameterColNames;
        }

        public void GetInsertValuesParameters(NpgsqlParameterCollection parameters, Dictionary<string, string> typeDic)
        {
            Common.GetInsertValuesParameters(valuesParameters, parameters, parameterColNames, typeDic);
        }

        private void CreateParameterList()
        {
            for (int i = 0; i < values.Count; i++)
            {
                // Names are positional (@P0, @P1, …), so the dictionary cannot produce duplicate
                // keys here.
                string key = "@P" + i;
                parameterList.Add(key);
                parameterColNames.Add(key, values[i].ColName);
            }
        }


    }
}
