/*
 * Emits the ALTER TABLE statements that change a table's Oracle primary key. Both methods yield
 * nothing when the old and new definitions compare equal. Otherwise the drop method removes the
 * whole old key and the add method creates one constraint over every new key column. Oracle allows
 * one primary key per table, so the drop statements must run before the add ones.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;
using ForguncyCoreUtilities;

namespace OracleWrapper.SqlBuilder
{
    internal class PrimaryKeySqlBuilder
    {
        public IEnumerable<string> GetAddPrimaryKeysSql(string tableSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
            {
                yield break;
            }

            // 必须在新建约束时指定所有的PK列
            if (newPrimaryKey.PrimaryKeys.Any())
            {
                yield return $"ALTER TABLE {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {this.GetMultiPrimaryKeyDefineSql(newPrimaryKey.PrimaryKeys)}";
            }
        }

        /// <summary>
        /// Drops only when the old definition had key columns, since DROP PRIMARY KEY on a table
        /// without one would fail.
        /// </summary>
        public IEnumerable<string> GetDropPrimaryKeysSql(string tableSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            if (oldPrimaryKey.PropertyEquals(newPrimaryKey))
            {
                yield break;
            }

            if (oldPrimaryKey.PrimaryKeys.Any())
            {
                yield return $"ALTER TABLE {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP PRIMARY KEY";
            }
        }

        /// <summary>
        /// Wraps each column name, e.g. [A,B] gives PRIMARY KEY(A, B) with separators applied to
        /// the names.
        /// </summary>
        public string GetMultiPrimaryKeyDefineSql(List<string> pkList)
        {
            return $"PRIMARY KEY({string.Join(", ", pkList.Select(pk => OracleDBUtilities.Instance.GetObjectNameWithSeparator(pk)))})";
        }

    }
}
