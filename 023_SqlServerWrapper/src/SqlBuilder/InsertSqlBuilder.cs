/*
 * Assembles INSERT INTO statements from pre-rendered pieces. SelectValueOption picks the tail:
 * DEFAULT VALUES, VALUES followed by the value list, or a SELECT statement. Parameter values for
 * the VALUES text are held separately and added to a command through
 * Common.GetInsertValuesParameters.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using ForguncyCoreUtilities;

namespace SqlServerWrapper.SqlBuilder
{
    public enum SelectValueOption
    {
        VALUES,
        SELECT,
        DEFAULT
    }
    internal class InsertSqlBuilder
    {
        public const string commandStr = "INSERT INTO";

        private string _tableSchema = "";
        private string _tableName = "";
        private string _columnStr = "";
        private string _select_stmt = "";
        private string _valuesStr = "";
        private SelectValueOption _selectValueOption;
        private Dictionary<string,object> _valuesParameters;
        
        public InsertSqlBuilder(string tableSchema,string tableName, SelectValueOption selectValueOption, string columnStr = "", string valueStr = "", Dictionary<string,object> valuesParameters = null, string select_stmt = "")
        {
            _tableName = tableName;
            _selectValueOption = selectValueOption;
            _columnStr = columnStr;
            _select_stmt = select_stmt;
            _valuesStr = valueStr;
            _valuesParameters = valuesParameters;
            _tableSchema = tableSchema;
        }

        public void GetInsertValuesParameters(SqlParameterCollection parameters)
        {
            Common.GetInsertValuesParameters(_valuesParameters, parameters);
        }

        protected  string getInsertBaseSql()
        {
            List<string> sqlStr = new List<string>();
            sqlStr.Add(commandStr);
            sqlStr.Add(SqlServerDButilities.Instance.GetWrapperFullName(_tableName, _tableSchema));

            // Column text is inserted as given, e.g. (a,b), and skipped when empty.
            if (!string.IsNullOrEmpty(_columnStr))
            {
                sqlStr.Add(_columnStr);                
            }
            if(_selectValueOption == SelectValueOption.DEFAULT)
            {
                sqlStr.Add("DEFAULT VALUES");                
            }
            else if(_selectValueOption == SelectValueOption.VALUES)
            {
                sqlStr.Add("VALUES");
                sqlStr.Add(_valuesStr);                
            }
            else
            {
                // The SELECT option appends the select statement text as it stands.
                sqlStr.Add(_select_stmt);
            }
            // Pieces are joined with spaces and ended with a semicolon.
            return string.Join(" ", sqlStr) + ";";
        }

    }
}
