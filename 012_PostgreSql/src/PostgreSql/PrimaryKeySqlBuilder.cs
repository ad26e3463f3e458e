/*
 * Yields the statements that drop an old primary key and add a new one, as two separate calls.
 * Both calls yield nothing when PropertyEquals finds the two definitions equal.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Linq;

namespace PostgreSql
{
    public class PrimaryKeySqlBuilder
    {
        public IEnumerable<string> GetAddPrimaryKeysSql(string tableSchema,string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
            {
                yield break;
            }

            // An empty new key list yields nothing, so removing all keys consists only of the drop
            // statements.
            if (newPrimaryKey.PrimaryKeys.Any())
            {
                // Example: keys ["Id", "Code"] give ALTER TABLE <wrapped table> ADD PRIMARY
                // KEY(<Id>, <Code>); with each name quoted.
                var sql = $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {GetMultiPrimaryKeyDefineSql(newPrimaryKey.PrimaryKeys)};";
                yield return sql;
            }
        }

        public IEnumerable<string> GetDropPrimaryKeysSql(string tableSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
            {
                yield break;
            }

            if (oldPrimaryKey.PrimaryKeys.Any())
            {
                // The old key is dropped by its recorded constraint names; if the list is null or
                // empty, no statement is produced even though keys exist.
                if (oldPrimaryKey.PKConstraintNames?.Any() == true)
                {
                    foreach (var pkConstraintName in oldPrimaryKey.PKConstraintNames)
                    {
                        yield return TableSqlBuilder.GetDropConstraintSql(tableSchema, tableName, pkConstraintName);
                    }
                }
            }
        }

        /// <summary>
        /// 获取多主键定义的SQL
        /// </summary>
        /// <param name="pkList"></param>
        /// <returns></returns>
        public string GetMultiPrimaryKeyDefineSql(List<string> pkList)
        {
            // Each column name is quoted separately and joined with ", " inside a single PRIMARY
            // KEY(...) clause.
            return "PRIMARY KEY(" + string.Join(", ", pkList.Select(pk =>
            {
                return NpgsqlDButilities.Instance.GetObjectNameWithSeparator(pk);
            })) + ")";
        }
    }
}
