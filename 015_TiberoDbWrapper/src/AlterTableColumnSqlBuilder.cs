/*
 * Builds Tibero ALTER TABLE statements that add, change, rename, drop or constrain a single
 * column. Every statement targets the table name wrapped by TiberoDButilities with its schema and
 * ends in a semicolon. The column clauses come from CreateColumnSqlBuilder and Common. The
 * migration method compares an old and a new column definition and emits statements in a fixed
 * order: drop the old unique constraints, rename, one combined MODIFY, then add the new unique
 * constraint. Methods returning IEnumerable use yield, so nothing is built until the caller
 * enumerates them.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TiberoDbWrapper
{
    internal class AlterTableColumnSqlBuilder
    {
        public string GetAddColumnSql(string tableSchema, string tableName, DataColumn column)
        {
            return $"ALTER TABLE {TiberoDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {CreateColumnSqlBuilder.CreateColumnSql(column)};";
        }

        /// <summary>
        /// Yields the ADD statement and, for a unique column, a second statement that adds a unique
        /// constraint named by Common, so a unique column takes two statements in that order.
        /// </summary>
        public IEnumerable<string> GetAddColumnSql(string tableSchema, string tableName, FgcColumnDefine columnDefine)
        {
            yield return $"ALTER TABLE {TiberoDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {CreateColumnSqlBuilder.CreateColumnSql(columnDefine)};";
            if (columnDefine.IsUnique)
            {
                yield return GetAddColumnUniqueSql(tableSchema, tableName, columnDefine.Name);
            }
        }

        public IEnumerable<string> GetMigrateColumnSql(string tableSchema, string tableName, FgcColumnDefine oldColumnDefine,
            FgcColumnDefine newColumnDefine)
        {
            // The diff is a flag set in which each property that differs between the two
            // definitions sets its own flag, and each flag is handled independently below.
            ColumnPropertyType diff = oldColumnDefine.PropertyDiff(newColumnDefine);
            // Old unique constraints are dropped only when the unique setting changed, the old
            // column was unique and its constraint names are known; with a null or empty name list
            // nothing is dropped.
            if (diff.HasFlag(ColumnPropertyType.UQConstraint) && oldColumnDefine.IsUnique &&
                oldColumnDefine.UQConstraintNames is {Count: > 0})
            {
                foreach (string constraint in oldColumnDefine.UQConstraintNames)
                {
                    yield return TableSqlBuilder.GetDropConstraintSql(tableSchema, tableName, constraint);
                }
            }

            // The rename runs before the MODIFY below, which is why that MODIFY addresses the
            // column by its new name.
            if (diff.HasFlag(ColumnPropertyType.ColumnName))
            {
                yield return GetRenameColumnSql(tableSchema, tableName, oldColumnDefine.Name, newColumnDefine.Name);
            }

            // 其他属性使用一个 alter 实现
            List<string> alterSqlList = new List<string>();
            // Type, default and nullability are collected into one clause; for example, a changed
            // type NUMBER together with required set to true gives "MODIFY <column> NUMBER NOT
            // NULL".
            if (diff.HasFlag(ColumnPropertyType.DBType))
            {
                alterSqlList.Add(newColumnDefine.DBType);
            }

            if (diff.HasFlag(ColumnPropertyType.DefaultValue))
            {
                alterSqlList.Add(Common.GetDefaultValueDefineSql(newColumnDefine.DefaultValue));
            }

            if (diff.HasFlag(ColumnPropertyType.Require))
            {
                alterSqlList.Add(Common.GetRequireDefineSql(newColumnDefine.Require));
            }

            // When none of the three properties changed, no MODIFY is emitted at all.
            if (alterSqlList.Any())
            {
                yield return GetModifyColumnSql(tableSchema,tableName, newColumnDefine.Name, string.Join(" ", alterSqlList) ?? "");
            }

            // The new unique constraint is added last, after any rename, so it refers to the
            // column's final name; it is emitted whenever the unique flag differs and the new
            // definition is unique.
            if (diff.HasFlag(ColumnPropertyType.UQConstraint) && newColumnDefine.IsUnique)
            {
                yield return GetAddColumnUniqueSql(tableSchema, tableName, newColumnDefine.Name);
            }
        }

        public string GetChangeColumnTypeSql(string tableSchema, string tableName, DataColumn newColumn)
        {
            return GetModifyColumnSql(tableSchema, tableName, newColumn.ColumnName, Common.GetTypeName(newColumn));
        }

        public string GetAlterColumnRequireSql(string tableSchema, string tableName, string columnName, bool require)
        {
            return GetModifyColumnSql(tableSchema, tableName, columnName, Common.GetRequireDefineSql(require));
        }

        public string GetAlterColumnDefaultSql(string tableSchema, string tableName, string columnName, object? newValue)
        {
            return GetModifyColumnSql(tableSchema, tableName, columnName, Common.GetDefaultValueDefineSql(newValue));
        }

        /// <summary>
        /// Shared by the type, nullability, default and migration paths; alterSql is placed after
        /// the separator-wrapped column name as given.
        /// </summary>
        private string GetModifyColumnSql(string tableSchema, string tableName, string columnName, string alterSql)
        {
            return $"ALTER TABLE {TiberoDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} MODIFY {TiberoDButilities.Instance.GetObjectNameWithSeparator(columnName)} {alterSql};";
        }

        public string GetDropColumnSql(string tableSchema, string tableName, string columnName)
        {
            return $"ALTER TABLE {TiberoDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP COLUMN {TiberoDButilities.Instance.GetObjectNameWithSeparator(columnName)};";
        }

        public string GetRenameColumnSql(string tableSchema, string tableName, string oldColumnName, string newColumnName)
        {
            return $"ALTER TABLE {TiberoDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} RENAME COLUMN {TiberoDButilities.Instance.GetObjectNameWithSeparator(oldColumnName)} TO {TiberoDButilities.Instance.GetObjectNameWithSeparator(newColumnName)};";
        }

        /// <summary>
        /// Common.GetUniqueDefineSql generates a fresh constraint name on each call, so two calls
        /// for the same column give different names.
        /// </summary>
        public string GetAddColumnUniqueSql(string tableSchema, string tableName, string columnName)
        {
            return $"ALTER TABLE {TiberoDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {Common.GetUniqueDefineSql(columnName)};";
        }
    }
}
