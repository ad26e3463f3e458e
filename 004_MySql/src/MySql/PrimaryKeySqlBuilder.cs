/*
 * Produces the ALTER TABLE statements that replace a table's primary key, and the PRIMARY KEY(...)
 * clause used when a table is created. Both statement methods yield nothing when the old and new
 * definitions are equal by PropertyEquals.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Linq;

namespace MySql;
internal class PrimaryKeySqlBuilder
{
    public IEnumerable<string> GetAddPrimaryKeysSql(string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
    {
        if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
        {
            yield break;
        }

        if (newPrimaryKey.PrimaryKeys.Any())
        {
            yield return $"ALTER TABLE {MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName)} ADD {GetMultiPrimaryKeyDefineSql(newPrimaryKey.PrimaryKeys)};";
        }
    }

    /// <summary>
    /// MySQL allows one primary key per table, so this drop has to run before the matching add.
    /// </summary>
    public IEnumerable<string> GetDropPrimaryKeysSql(string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
    {
        if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
        {
            yield break;
        }

        if (oldPrimaryKey.PrimaryKeys.Any())
        {
            yield return "ALTER TABLE " + MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName) + " DROP PRIMARY KEY;";
        }
    }

    /// <summary>
    /// Example: the list Id, Code gives PRIMARY KEY( followed by the wrapped Id, a comma, the
    /// wrapped Code and a closing parenthesis.
    /// </summary>
    public string GetMultiPrimaryKeyDefineSql(List<string> pkList)
    {
        return "PRIMARY KEY(" + string.Join(", ", pkList.Select((pk) => MySqlDButilities.Instance.GetObjectNameWithSeparator(pk))) + ")";
    }
}
