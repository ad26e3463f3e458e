/*
 * Produces the ALTER TABLE statements that change a table's primary key when its definition moves
 * from an old FgcPrimaryKeyDefine to a new one. Both generators yield nothing when the two
 * definitions compare equal. Otherwise the drop side removes each old named key constraint, and
 * the add side adds one key over all the new columns. A table holds at most one primary key, so
 * the drop statements are meant to run before the add statements.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;

namespace AzureSynapseDedicatedWrapper;

internal class PrimaryKeySqlBuilder
{
    public IEnumerable<string> GetAddPrimaryKeysSql(string tableSchema,
        string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
    {
        if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
        {
            yield break;
        }

        // An empty new key list means the key is only being removed, so nothing is added.
        if (newPrimaryKey.PrimaryKeys.Any())
        {
            yield return
                $"ALTER TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema) } ADD {GetMultiPrimaryKeyDefineSql(newPrimaryKey.PrimaryKeys)};";
        }
    }

    public IEnumerable<string> GetDropPrimaryKeysSql(string tableSchema,
        string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
    {
        if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
        {
            yield break;
        }

        // Dropping needs both old key columns and recorded constraint names; without names there
        // is nothing to address.
        if (oldPrimaryKey.PrimaryKeys.Any() && oldPrimaryKey.PKConstraintNames?.Any() == true)
        {
            foreach (var constraint in oldPrimaryKey.PKConstraintNames)
            {
                yield return TableSqlBuilder.GetDropConstraintSql(tableSchema, tableName, constraint);
            }
        }
    }

    public string GetMultiPrimaryKeyDefineSql(List<string> pkList)
    {
        // Each column name goes through GetWrapperFullName in list order. For example, columns Id
        // and Code give one nonclustered, not-enforced key over both.
        return $"PRIMARY KEY NONCLUSTERED ({string.Join(", ", pkList.Select(pk => AzureSynapseDButilities.Instance.GetWrapperFullName(pk)))}) NOT ENFORCED";
    }
}
