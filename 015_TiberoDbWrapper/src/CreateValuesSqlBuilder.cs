/*
 * Breaks a column-to-value map into parallel lists for INSERT and UPDATE text: quoted column
 * names, raw values, named parameters :a0, :a1 and so on, column=parameter pairs, column=literal
 * pairs, and a name-to-value map for binding. The constructor fills these in a fixed order and the
 * getters only read them. With a null map, every list stays empty.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using static TiberoDbWrapper.TiberoDButilities;

namespace TiberoDbWrapper
{
    internal class CreateValuesSqlBuilder
    {
        Dictionary<string, object> _value = new Dictionary<string, object>();
        List<string> columns = new List<string>();
        List<object> values = new List<object>();
        List<string> valueExpression = new List<string>();
        private readonly List<string> valueExpressionWithParameters = new List<string>();
        private readonly List<string> parameterList = new List<string>();

        public CreateValuesSqlBuilder(Dictionary<string, object> value)
        {
            this._value = value;
            if (value != null)
            {
                // Order matters. CreateParameterList sizes from values, and the two later steps
                // index parameterList by position, so Initial must run first. The indices line up
                // because columns and values are filled in the same pass over the map.
                Initial();
                CreateParameterList();
                CreateValueExpressionWithParameters();
                CreateValuesParameterList();
            }
        }
        private Dictionary<string, object> valuesParameters = new Dictionary<string, object>();
        void CreateValuesParameterList()
        {
            for (int i = 0; i < parameterList.Count; i++)
            {
                valuesParameters.Add(parameterList[i], values[i]);
            }
        }
        void CreateValueExpressionWithParameters()
        {
            for (int i = 0; i < columns.Count; i++)
            {
                valueExpressionWithParameters.Add(columns[i] + "=" + parameterList[i]);
            }
        }
        void Initial()
        {
            foreach (var item in _value)
            {
                columns.Add(Instance.GetObjectNameWithSeparator(item.Key));
                values.Add(item.Value);
                // This literal form uses Common.GetInsertFormatValue and is what
                // GetColumnValueSqlWithQuote(false) returns.
                valueExpression.Add(Instance.GetObjectNameWithSeparator(item.Key) + "=" + Common.GetInsertFormatValue(item.Value));
            }
        }

        /// <summary>
        /// Returns null when there are no values, so callers must handle that. The parameter list
        /// is checked in both branches because it has one entry per value.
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
                    // Each value is formatted through GetInsertFormatValue before joining.
                    return "(" + string.Join(",", values.Select(v => Common.GetInsertFormatValue(v))) + ")";
                }
            }
            return null;
        }

        public string GetValueSql(bool isParameterList = true)
        {
            if (isParameterList && parameterList.Count > 0)
            {
                // Parameters take no quotes; only the values below are joined with "','" for
                // the caller to add the outer quotes.
                return string.Join(",", parameterList);
            }
            // Also reached when isParameterList is true but the map was empty, which gives an
            // empty string. Single quotes are doubled and null values join as empty, so O'Neil and
            // 5 give O''Neil','5.
            return string.Join("','", values.Select(v => v?.ToString()?.Replace("'", "''")));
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

        public string GetColumnValueSqlWithQuote(bool isParameterList = true)
        {
            if (isParameterList)
            {
                return string.Join(",", valueExpressionWithParameters);
            }
            return string.Join(",", valueExpression);
        }
        /// <summary>
        /// Hands back the builder's own dictionary rather than a copy, so changes made by the
        /// caller show up in later GetInsertValuesParameters calls.
        /// </summary>
        public Dictionary<string, object> GetValuesParameter()
        {
            var data = valuesParameters;
            return data;
        }
        public void GetInsertValuesParameters(OleDbParameterCollection parameters)
        {
            Common.GetInsertValuesParameters(valuesParameters,parameters);
        }
        void CreateParameterList()
        {
            for (int i = 0; i < values.Count; i++)
            {
                parameterList.Add(":a" + i.ToString());
            }
        }
    }
}
