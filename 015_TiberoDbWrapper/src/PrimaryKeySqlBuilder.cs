/*
 * Builds primary key changes for a table as two separate sequences, one that drops the old key and
 * one that adds the new key. Both yield nothing when the old and new definitions are equal by
 * PropertyEquals.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;

namespace TiberoDbWrapper
{
    public class PrimaryKeySqlBuilder
    {
        public IEnumerable<string> GetAddPrimaryKeysSql(string tableSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey,
            FgcPrimaryKeyDefine newPrimaryKey)
        {
            if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
            {
                yield break;
            }

            // An empty new key list adds no constraint; otherwise the constraint gets a generated
            // "P_" name from Common.
            if (newPrimaryKey.PrimaryKeys.Any())
            {
                yield return $"ALTER TABLE {TiberoDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {Common.GetPrimaryKeyDefineSql(newPrimaryKey.PrimaryKeys)};";
            }
        }

        public IEnumerable<string> GetDropPrimaryKeysSql(string tableSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey,
            FgcPrimaryKeyDefine newPrimaryKey)
        {
            if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
            {
                yield break;
            }

            if (oldPrimaryKey.PrimaryKeys.Any())
            {
                // The drop uses CASCADE and is emitted only when the old key had columns.
                yield return "ALTER TABLE " + TiberoDButilities.Instance.GetWrapperFullName(tableName, tableSchema) + " DROP PRIMARY KEY CASCADE;";
            }
        }
    }
}
