/*
 * Produces SQL Server statements that move a table from one primary-key definition to another,
 * plus the PRIMARY KEY clause that table creation reuses. The drop and add methods each yield
 * nothing when the two definitions compare equal. Otherwise drop yields one DROP CONSTRAINT per
 * recorded old constraint name, and add yields one ALTER TABLE ... ADD. A table holds only one
 * primary key, so the drop statements have to run before the add statement.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;

namespace SqlServerWrapper
{
    class PrimaryKeySqlBuilder
    {
        public IEnumerable<string> GetAddPrimaryKeysSql(string tableSchema, string tableName,
            FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            //没有改变的不需要migrate
            if(oldPrimaryKey.PropertyEquals(newPrimaryKey))
            {
                yield break;
            }
            if (newPrimaryKey.PrimaryKeys.Any())
            {
                yield return $"ALTER TABLE {SqlServerDButilities.Instance.GetWrapperFullName(tableName,tableSchema)} ADD {GetMultiPrimaryKeyDefineSql(newPrimaryKey.PrimaryKeys)};";
            }
        }

        public IEnumerable<string> GetDropPrimaryKeysSql(string tableSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            //没有改变的不需要migrate
            if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
            {
                yield break;
            }
            if (oldPrimaryKey.PrimaryKeys.Any())
            {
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
        /// Brackets each column name and joins them with ", "; for ["Id", "Code"] the result is
        /// PRIMARY KEY([Id], [Code]).
        /// </summary>
        public string GetMultiPrimaryKeyDefineSql(List<string> pkList)
        {
            return "PRIMARY KEY(" + string.Join(", ", pkList.Select(pk => SqlServerDButilities.Instance.GetWrapperFullName(pk))) + ")";
        }
    }
}
