/*
 * Builds INSERT statements for one schema-qualified table in one of three shapes chosen by
 * SelectValueOption: DEFAULT VALUES, VALUES with a prepared value list, or a SELECT statement
 * appended after the column list. The derived InsertValuesSqlBuilder takes a column-to-value
 * dictionary and fills the column list, value list and parameters from CreateValuesSqlBuilder.
 * Parameters are attached separately through Common.GetInsertValuesParameters, which places the
 * dictionary's values ahead of any parameters already on the command.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace TiberoDbWrapper
{
    public class InsertSqlBuilder
    {
        public const string commandStr = "INSERT INTO";
        /// <summary>
        /// Column-to-value map that is handed to Common when parameters are added; it may be null.
        /// </summary>
        private Dictionary<string, object?>? _valuesParameters;
        SelectValueOption _selectValueOption;
        string _tableName = "";
        string _columnStr = "";
        /// <summary>
        /// Used only when the option is neither DEFAULT nor VALUE.
        /// </summary>
        private string _select_stmt = "";
        string _valuesStr = "";
        private string _tableSchema = "";

        public InsertSqlBuilder(string tableSchema, string tableName, SelectValueOption selectValueOption, string columnStr = "", string valueStr = "", Dictionary<string, object?>? valuesParameters = null, string select_stmt = "")
        {
            _tableName = tableName;
            _selectValueOption = selectValueOption;
            _columnStr = columnStr;
            _select_stmt = select_stmt;
            _valuesStr = valueStr;
            _valuesParameters = valuesParameters;
            _tableSchema = tableSchema;
        }

        public void GetInsertValuesParameters(OleDbParameterCollection parameters)
        {
            Common.GetInsertValuesParameters(_valuesParameters, parameters);
        }

        /// <summary>
        /// Joins the parts with spaces in this order: INSERT INTO, the wrapped table name, the
        /// optional column list, then the value part; no semicolon is appended.
        /// </summary>
        protected string getInsertBaseSql()
        {
            List<string> InsertSqlList = new List<string>();
            InsertSqlList.Add(InsertSqlBuilder.commandStr);
            InsertSqlList.Add(TiberoDButilities.Instance.GetWrapperFullName(_tableName,_tableSchema));

            if (!string.IsNullOrEmpty(_columnStr))
            {
                InsertSqlList.Add(_columnStr);
            }
            if (SelectValueOption.DEFAULT == _selectValueOption)
            {
                InsertSqlList.Add("DEFAULT VALUES");
            }
            else if (SelectValueOption.VALUE == _selectValueOption)
            {
                InsertSqlList.Add("VALUES");
                InsertSqlList.Add(_valuesStr);
            }
            else
            {
                InsertSqlList.Add(_select_stmt);
            }

            return string.Join(" ", InsertSqlList);
        }

        /// <summary>
        /// Appends the same parts as getInsertBaseSql to the caller's list, but starts with the
        /// bare table name and has no command word and no schema wrapping.
        /// </summary>
        protected void GetBaseInsertSqlList(List<string> InsertSqlList)
        {
            InsertSqlList.Add(_tableName);
            if (!string.IsNullOrEmpty(_columnStr))
            {
                InsertSqlList.Add(_columnStr);
            }
            if (SelectValueOption.DEFAULT == _selectValueOption)
            {
                InsertSqlList.Add("DEFAULT VALUES");
            }
            else if (SelectValueOption.VALUE == _selectValueOption)
            {
                InsertSqlList.Add("VALUES");
                InsertSqlList.Add(_valuesStr);
            }
            else
            {
                InsertSqlList.Add(_select_stmt);
            }

        }
    }

    class InsertValuesSqlBuilder : InsertSqlBuilder
    {

        /// <summary>
        /// A null dictionary selects DEFAULT VALUES and any other selects VALUES; three separate
        /// CreateValuesSqlBuilder instances are built from the same dictionary for the column list,
        /// the value list and the parameters.
        /// </summary>
        public InsertValuesSqlBuilder(string tableSchema, string tableName, Dictionary<string, object?> value) :
            base(tableSchema, tableName, value == null ? SelectValueOption.DEFAULT : SelectValueOption.VALUE,
                new CreateValuesSqlBuilder(value).GetColumnSqlWithQuote(),
                new CreateValuesSqlBuilder(value).GetValueSqlWithQuote(true),
                new CreateValuesSqlBuilder(value).GetValuesParameter())
        {

        }

        public string GetInsertValuesSqlBuilder()
        {
            return getInsertBaseSql();
        }
    }
}
