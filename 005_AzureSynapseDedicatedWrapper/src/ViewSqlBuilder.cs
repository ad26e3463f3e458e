/*
 * Builds CREATE, ALTER and DROP VIEW statements for a schema-qualified view from a caller's SELECT
 * body. Trailing semicolons are trimmed from the body and exactly one is appended, so "SELECT 1;;"
 * ends as "SELECT 1;". Migration alters the view in place when the name is unchanged; otherwise it
 * creates the new view and then drops the old one.
 */
using System.Collections.Generic;

namespace AzureSynapseDedicatedWrapper;

internal class ViewSqlBuilder
{
    public string GetCreateViewSql(string tableSchema, string viewName, string sqlBody)
    {
        return ("CREATE VIEW " + AzureSynapseDButilities.Instance.GetWrapperFullName(viewName, tableSchema) + " AS " + sqlBody).TrimEnd(';') + ";";
    }

    public string GetEditViewSql(string tableSchema, string viewName, string sqlBody)
    {
        return ("ALTER VIEW " + AzureSynapseDButilities.Instance.GetWrapperFullName(viewName, tableSchema) + " AS " + sqlBody).TrimEnd(';') + ";";
    }

    public string GetDropViewSql(string tableSchema, string viewName)
    {
        return "DROP VIEW " + AzureSynapseDButilities.Instance.GetWrapperFullName(viewName, tableSchema) + ";";
    }

    public IEnumerable<string> GetMigrateViewSql(string tableSchema, string oldViewName, string newViewName, string sqlBody)
    {
        // The comparison is ordinal, so a rename that only changes case takes the create-then-drop
        // path.
        if (oldViewName == newViewName)
        {
            yield return GetEditViewSql(tableSchema, newViewName, sqlBody);
        }
        else
        {
            yield return GetCreateViewSql(tableSchema, newViewName, sqlBody);
            yield return GetDropViewSql(tableSchema, oldViewName);
        }
    }
}
