/*
 * Prepares stored procedure scripts: creation text is rewritten, and migration drops the old
 * procedure by name before recreating it from the definition.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MySql;

internal class StoredProcedureSqlBuilder
{
    public string GetCreateProcedureSql(string procedureName, string createDefinition)
    {
        return GetCreateProcedureSqlInternal(createDefinition);
    }

    public IEnumerable<string> GetMigrateProcedureSql(string oldProcedureName, string newProcedureName, string createDefinition)
    {
        yield return "DROP PROCEDURE IF EXISTS " + MySqlDButilities.Instance.GetObjectNameWithSeparator(oldProcedureName) + ";";
        yield return GetCreateProcedureSqlInternal(createDefinition);
    }

    private string GetCreateProcedureSqlInternal(string createDefinition)
    {
        // Keeps the words create and procedure and removes whatever sits between them, so CREATE
        // DEFINER=x PROCEDURE p() becomes CREATE PROCEDURE p(). Text that lacks both words is
        // returned unchanged.
        var regex = new Regex("(create )(.*)(procedure )(.*)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        var newCreateScript = regex.Replace(createDefinition, "$1$3$4");
        return newCreateScript;
    }
}
