/*
 * Builds MySQL statement fragments from a column-to-value dictionary: column lists, value lists
 * and column=value assignments, each in a literal form and in an @P parameter form. The
 * constructor does all the work once and in a fixed order. Initial fills columns, values and
 * literal assignments. Parameter names are then made from the value count, then column=parameter
 * pairs, then the name-to-value map. Every list shares one index, so entry i in each refers to the
 * same dictionary pair. With a null dictionary nothing is filled and the getters return null or
 * empty strings.
 */
using GrapeCity.Forguncy.ServerApi;
using MySqlConnector;
using System.Collections.Generic;
using System.Linq;

namespace MySql
{
    internal class CreateValuesSqlBuilder
    {
        private Dictionary<string, object> _value = new Dictionary<string, object>();
        private List<string> columns = new List<string>();
        private List<object> values = new List<object>();
        private List<string> valueExpression = new List<string>();

        private List<string> valueExpressionWithParameters = new List<string>();

        private List<string> parameterList = new List<string>();

        private Dictionary<string, object> valuesParameters = new Dictionary<string, object>();

        /// <summary>
        /// The four steps must run in this order: each later step reads lists filled by the earlier
        /// ones by index.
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
                // Names are unique by construction (@P0, @P1, ...), so Add never meets a duplicate
                // key here.
                valuesParameters.Add(parameterList[i], values[i]);
            }
        }

        private void CreateValueExpressionWithParameters()
        {
            for(int i=0;i<columns.Count;i++)
            {
                valueExpressionWithParameters.Add(columns[i] + "=" + parameterList[i]);
            }
        }

        private void Initial()
        {
            foreach(var pair in _value)
            {
                // Column and assignment use the same separator-wrapped name, keeping columns[i]
                // and valueExpression[i] aligned.
                columns.Add(MySqlDButilities.Instance.GetObjectNameWithSeparator(pair.Key));
                values.Add(pair.Value);
                valueExpression.Add(MySqlDButilities.Instance.GetObjectNameWithSeparator(pair.Key) + "=" 
                    + Common.GetInsertFormatValue(pair.Value));
            }
        }


        /// <summary>
        /// 获取Insert语句Into后面的值，isParameterList为false需要带单引号
        /// </summary>
        /// <param name="isParameterList">是否对应参数集合</param>
        public string GetValueSqlWithQuote(bool isParameterList = true)
        {
            // For {"a":1,"b":"x"} this returns "(@P0,@P1)". For an empty dictionary both branches
            // fall through to null.
            if(isParameterList)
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
                    // Each value is formatted as an insert literal before joining.
                    return "(" + string.Join(",", values.Select(v => Common.GetInsertFormatValue(v))) + ")";
                }
            }
            return null;
        }

        /// <summary>
        /// 获取Values相关的语句，isParameterList为false的话需要带单引号
        /// </summary>
        public string GetValueSql(bool isParameterList = true)
        {
            if (isParameterList)
            {
                if (parameterList.Count > 0)
                {
                    // Parameters take no quotes; only the values below are joined with "','", so
                    // "'" + result + "'" gives 'a','b'.
                    return string.Join(",", parameterList);
                }
            }
            // Also reached when true is passed but there are no parameters; with no values it
            // yields "". Backslashes are doubled and single quotes are doubled, so It's becomes
            // It''s. A null value gives an empty slot, because string.Join treats null as empty.
            return string.Join("','", values.Select(v => v?.ToString().Replace("\\", "\\\\").Replace("'", "''")));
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


        public string GetColumnValueSqlWithQuote(bool isParameterList= true)
        {
            if(isParameterList)
            {
                // Gives e.g. `a`=@P0,`b`=@P1 in the same order as the dictionary was enumerated.
                return string.Join(",", valueExpressionWithParameters);
            }
            return string.Join(",", valueExpression);
        }


        public Dictionary<string, object> GetValuesParameter()
        {
            return valuesParameters;
        }

        public void GetInsertValuesParameters(MySqlParameterCollection parameters)
        {
            Common.GetInsertValuesParameters(valuesParameters, parameters);
        }


        private void CreateParameterList()
        {
            for (int i = 0; i < values.Count; i++)
            {
                // Names follow value order, so @Pi always maps to values[i].
                parameterList.Add("@P" + i);
            }
        }
    }

    /// <summary>
    /// Lists three options, VALUES, SELECT and DEFAULT. Nothing in this file reads it.
    /// </summary>
    public enum SelectValueOption
    {
        VALUES,
        SELECT,
        DEFAULT
    }
}
