/*
 * Builds the ALTER TABLE statements that add or drop a primary key during migration. Nothing is
 * yielded when the old and new key definitions compare equal by PropertyEquals.
 */
using GrapeCity.Forguncy.DataBaseApi;

namespace HanaDbWrapper
{
    public class PrimaryKeySqlBuilder
    {
        public static IEnumerable<string> GetAddPrimaryKeysSql(string tableSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
            {
                yield break;
            }

            // With no key columns in the new definition, nothing is yielded here.
            if (newPrimaryKey.PrimaryKeys.Any())
            {
                yield return $"ALTER TABLE {HanaDbUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {GetMultiPrimaryKeyDefineSql(newPrimaryKey.PrimaryKeys)};";
            }
        }

        public static IEnumerable<string> GetDropPrimaryKeysSql(string tableSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
            {
                yield break;
            }

            if (oldPrimaryKey.PrimaryKeys.Any())
            {
                // Drops go by recorded constraint names, with one statement per name. If the old
                // key has columns but no names, nothing is dropped.
                if (oldPrimaryKey.PKConstraintNames?.Any() == true)
                {
                    foreach (var item in oldPrimaryKey.PKConstraintNames)
                    {
                        yield return AlterTableColumnSqlBuilder.GetDropConstraintSql(tableSchema, tableName, item);
                    }
                }
            }
        }

        /// <summary>
        /// For ["A","B"] this gives PRIMARY KEY(A, B), with each name wrapped by
        /// GetObjectNameWithSeparator.
        /// </summary>
        public static string GetMultiPrimaryKeyDefineSql(List<string> pkList)
        {
            return "PRIMARY KEY(" + string.Join(", ", pkList.Select(pk => HanaDbUtilities.Instance.GetObjectNameWithSeparator(pk))) + ")";
        }
    }
}
