/*
 * Builds DELETE, INSERT and UPDATE statements from pieces that callers have already rendered: a
 * table name, column and value text, a WHERE expression and a dictionary of parameter values. Each
 * builder stores its pieces at construction, joins them with spaces and ends the statement with a
 * semicolon. The values themselves stay in parameters, which GetInsertValuesParameters hands to
 * Common for copying into a MySqlConnector parameter collection. InsertValuesSqlBuilder derives
 * all of its insert pieces from one column-to-value dictionary through CreateValuesSqlBuilder.
 */
using System.Collections.Generic;

namespace MySql;

public class DeleteSqlBuilder
{
    public const string commandStr = "DELETE FROM";
    private string _tableName = "";
    private string _queryStr = "";

    /// <summary>
    /// The table name is wrapped here, once, while the query text is kept as given.
    /// </summary>
    public DeleteSqlBuilder(string tableName, string queryStr = "")
    {
        _tableName = MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName);
        _queryStr = queryStr;
    }

    public string GetDeleteSql()
    {
        var sqlList = new List<string>();
        sqlList.Add(commandStr);
        sqlList.Add(_tableName);
        // An empty query leaves out WHERE, so the statement deletes every row of the table.
        if (!string.IsNullOrEmpty(_queryStr))
        {
            sqlList.Add("WHERE");
            sqlList.Add(_queryStr);
        }
        return string.Join(" ", sqlList) + ";";
    }
}

public class InsertSqlBuilder
{
    public const string commandStr = "INSERT INTO";
    private Dictionary<string, object> _valuesParameters;

    private SelectValueOption _selectValueOption;

    private string _tableName = "";
    private string _columnStr = "";


    private string _select_stmt = "";
    private string _valuesStr = "";

    /// <summary>
    /// Unlike DeleteSqlBuilder, the table name is stored unwrapped and is wrapped only when the SQL
    /// is built. The option decides whether valueStr or select_stmt is used; the other one is
    /// ignored.
    /// </summary>
    public InsertSqlBuilder(string tableName, SelectValueOption selectValueOption, string columnStr = "",  string valueStr = "", Dictionary<string, object> valuesParameters = null, string select_stmt = "")
    {
        _tableName = tableName;
        _selectValueOption = selectValueOption;
        _columnStr = columnStr;
        _select_stmt =  select_stmt;
        _valuesStr = valueStr;
        _valuesParameters = valuesParameters;
    }
    public void GetInsertValuesParameters(MySqlConnector.MySqlParameterCollection parameters)
    {
        Common.GetInsertValuesParameters(_valuesParameters, parameters);
    }
    /// <summary>
    /// Example: with column text C, option VALUES and value text V, the result is INSERT INTO, the
    /// wrapped table, C, VALUES and V joined by single spaces, then a semicolon.
    /// </summary>
    protected string getInsertBaseSql()
    {
        var sqlList = new List<string>();
        sqlList.Add(commandStr);
        sqlList.Add(MySqlDButilities.Instance.GetObjectNameWithSeparator(_tableName));
        if (! string.IsNullOrEmpty(_columnStr))
        {
            sqlList.Add(_columnStr);
        }

        // DEFAULT gives "() VALUES ()", VALUES gives "VALUES" plus the values text, and any other
        // option adds the select statement.
        if(_selectValueOption == SelectValueOption.DEFAULT)
        {
            // MySQL has no DEFAULT VALUES; empty column and value lists give each column its default
            sqlList.Add("() VALUES ()");
        }
        else if(_selectValueOption == SelectValueOption.VALUES)
        {
            sqlList.Add("VALUES");
            sqlList.Add(_valuesStr);
        }
        else 
        {
            // 从 SELECT 语句接收其数据
            sqlList.Add(_select_stmt);
        }


        return string.Join(" ", sqlList) + ";";
    }

    
    /// <summary>
    /// Appends the same pieces as getInsertBaseSql to the caller's list, but without the INSERT
    /// INTO keyword and without a semicolon, leaving both to the caller.
    /// </summary>
    protected void GetBaseInsertSqlList(List<string> InsertSqlList)
    {
        InsertSqlList.Add(MySqlDButilities.Instance.GetObjectNameWithSeparator(_tableName));
        if (!string.IsNullOrEmpty(_columnStr))
        {
            InsertSqlList.Add(_columnStr);
        }

        if (_selectValueOption == SelectValueOption.DEFAULT)
        {
            // MySQL has no DEFAULT VALUES; empty column and value lists give each column its default
            InsertSqlList.Add("() VALUES ()");
        }
        else if (_selectValueOption == SelectValueOption.VALUES)
        {
            InsertSqlList.Add("VALUES");
            InsertSqlList.Add(_valuesStr);
        }
        else
        {
            // 从 SELECT 语句接收其数据
            InsertSqlList.Add(_select_stmt);
        }
        
    }
}

internal class UpdateSqlBuilder
{
    public const string commandStr = "UPDATE";
    private Dictionary<string, object> _valuesParameters;

    private string _tableName = "";
    private string _columnValueStr = "";
    private string _expressionStr = "";

    /// <summary>
    /// columnValueStr is the ready SET list; the table name is wrapped only when GetUpdateSql runs.
    /// </summary>
    public UpdateSqlBuilder(string tableName, string columnValueStr, string expressionStr = "", Dictionary<string, object> valuesParameters = null)
    {
        _tableName = tableName;
        _columnValueStr = columnValueStr;
        _expressionStr = expressionStr;
        _valuesParameters = valuesParameters;
    }
    public void GetInsertValuesParameters(MySqlConnector.MySqlParameterCollection parameters)
    {
        Common.GetInsertValuesParameters(_valuesParameters, parameters);
    }


    public string GetUpdateSql()
    {
        var sqlList = new List<string>();
        sqlList.Add(commandStr);
        sqlList.Add(MySqlDButilities.Instance.GetObjectNameWithSeparator(_tableName));
        sqlList.Add("SET");
        sqlList.Add(_columnValueStr);
        // With no expression the UPDATE has no WHERE clause and changes every row.
        if (!string.IsNullOrEmpty(_expressionStr))
        {
            sqlList.Add("WHERE");
            sqlList.Add(_expressionStr);
        }
        return string.Join(" ", sqlList) + ";";
    }
}

internal class InsertValuesSqlBuilder : InsertSqlBuilder
{
    /// <summary>
    /// A null dictionary picks DEFAULT, so the insert gives every column its default value; any
    /// other dictionary picks VALUES. Three separate CreateValuesSqlBuilder instances are built
    /// from the same dictionary, one each for the column text, the value text and the parameter
    /// values.
    /// </summary>
    public InsertValuesSqlBuilder(string tableName, Dictionary<string, object> value) : base(tableName: tableName, 
                                                                                              selectValueOption: (value is null) ? SelectValueOption.DEFAULT: SelectValueOption.VALUES, 
                                                                                              columnStr: new CreateValuesSqlBuilder(value).GetColumnSqlWithQuote(), 
                                                                                              valueStr:new CreateValuesSqlBuilder(value).GetValueSqlWithQuote(true), 
                                                                                              valuesParameters:new CreateValuesSqlBuilder(value).GetValuesParameter(),
                                                                                              select_stmt: "")
    {

    }

    public string GetInsertValuesSqlBuilder()
    {
       return getInsertBaseSql();
    }

}
