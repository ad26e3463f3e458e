/*
 * Builds Oracle ALTER TABLE statements as strings for adding, dropping, renaming and modifying
 * columns and for adding or dropping unique constraints; nothing is executed here. Table names are
 * schema-qualified and column names delimited through OracleDBUtilities before they go into the
 * text. The overloads that take column definitions return lazy sequences, so their statements,
 * including the random unique-constraint names, are only produced when the caller enumerates them.
 * Those statements must run in the order they are yielded.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace OracleWrapper.SqlBuilder
{
    /// <summary>
    /// Alter Table 改动 Column 的 SQL Builder
    /// </summary>
    class AlterTableColumnSqlBuilder
    {
        #region Oracle 官方语法

        //ALTER TABLE table_name ADD column_name datatype;

        //ALTER TABLE products MODIFY (column_name datatype);

        //ALTER TABLE table_name DROP COLUMN column_name;

        #endregion 语法

        #region 语句

        public string GetAddColumnSql(string tableSchema, string tableName, DataColumn column)
        {
            // The whole column clause is rendered by CreateColumnSqlBuilder and appended after ADD
            // unchanged.
            CreateColumnSqlBuilder columnBuilder = new CreateColumnSqlBuilder();
            string columnSql = columnBuilder.CreateColumnSql(column);
            return $"ALTER TABLE {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {columnSql}";
        }

        public IEnumerable<string> GetAddColumnSql(string tableSchema, string tableName, FgcColumnDefine columnDefine)
        {
            CreateColumnSqlBuilder columnBuilder = new CreateColumnSqlBuilder();
            string columnSql = columnBuilder.CreateColumnSql(columnDefine);
            yield return $"ALTER TABLE {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {columnSql}";
            // Uniqueness is added as a second, separate statement after the ADD, so the constraint
            // refers to a column that already exists.
            if (columnDefine.IsUnique)
                yield return $"ALTER TABLE {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {Common.GetUniqueConstraint(tableName, columnDefine.Name)}";

        }

        public IEnumerable<string> GetMigrateColumnSql(string tableSchema, string tableName, FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine)
        {
            // diff is a flag set of changed properties; each check below masks one flag and tests
            // for a non-zero result.
            var diff = oldColumnDefine.PropertyDiff(newColumnDefine);
            // The old unique constraint is dropped first, and only when the old column was unique
            // and its constraint names are recorded; with no recorded names nothing is dropped.
            if ((diff & ColumnPropertyType.IsUnique) > 0 && oldColumnDefine.IsUnique)
            {
                if (oldColumnDefine.UQConstraintNames?.Any() == true)
                    yield return GetDropColumnUniqueSql(tableSchema, tableName, oldColumnDefine.UQConstraintNames);
            }
            if ((diff & ColumnPropertyType.Name) > 0)
            {
                // Renaming comes before the MODIFY step, which addresses the column by its new
                // name; in the other order MODIFY would name a column that does not exist yet.
                yield return GetRenameColumnSql(tableSchema, tableName, oldColumnDefine.Name, newColumnDefine.Name);
            }

            // One MODIFY carries the type plus whichever of default and nullability changed, and
            // the type is always restated. Example: if only Require changed to true, the result is
            // MODIFY col <DBType>  NOT NULL, where the empty default leaves an extra space.
            if ((diff & ColumnPropertyType.DataType) > 0 || (diff & ColumnPropertyType.Require) > 0 || (diff & ColumnPropertyType.DefaultValue) > 0)
            {
                string defaultStr = "";
                string requireStr = "";
                if ((diff & ColumnPropertyType.DefaultValue) > 0)
                    defaultStr = Common.GetDefaultConstraint(newColumnDefine.DefaultValue);
                if ((diff & ColumnPropertyType.Require) > 0)
                    requireStr = Common.GetRequireConstraint(newColumnDefine.Require);

                yield return $"{GetModifyColumnSqlHeader(tableSchema, tableName, newColumnDefine.Name)} {newColumnDefine.DBType} {defaultStr} {requireStr}";
            }

            // The unique constraint is added last, after rename and modify, so it is built on the
            // final column name.
            if ((diff & ColumnPropertyType.IsUnique) > 0 && newColumnDefine.IsUnique)
            {
                yield return GetAddColumnUniqueSql(tableSchema, tableName, newColumnDefine.Name);
            }
        }

        public string GetDropColumnSql(string tableSchema, string tableName, string columnName)
        {
            return $"ALTER TABLE {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP COLUMN {OracleDBUtilities.Instance.GetObjectNameWithSeparator(columnName)}";
        }

        public string GetRenameColumnSql(string tableSchema, string tableName, string oldColumnName, string newColumnName)
        {
            tableName = OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema);
            oldColumnName = OracleDBUtilities.Instance.GetObjectNameWithSeparator(oldColumnName);
            newColumnName = OracleDBUtilities.Instance.GetObjectNameWithSeparator(newColumnName);
            // Example: renaming A to B on table T gives ALTER TABLE <qualified T> RENAME COLUMN
            // <A> TO <B>, with both names delimited by OracleDBUtilities.
            return $"ALTER TABLE {tableName} RENAME COLUMN {oldColumnName} TO {newColumnName}";
        }

        public string GetModifyColumnTypeSql(string tableSchema, string tableName, DataColumn column)
        {
            tableName = OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema);
            string columnName = OracleDBUtilities.Instance.GetWrapperFullName(column.ColumnName);
            // Uses the parenthesised MODIFY form and restates only the type, so default and
            // nullability are not part of this statement.
            return $"ALTER TABLE {tableName} MODIFY ({columnName} {Common.GetTypeName(column)})";
        }

        public string GetModifyColumnDefaultSql(string tableSchema, string tableName, DataColumn column)
        {
            tableName = OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema);
            string columnName = OracleDBUtilities.Instance.GetWrapperFullName(column.ColumnName);
            return $"ALTER TABLE {tableName} MODIFY ({columnName} {Common.GetDefaultConstraint(column.DefaultValue)})";
        }

        public string GetModifyColumnRequireSql(string tableSchema, string tableName, DataColumn column)
        {
            tableName = OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema);
            string columnName = OracleDBUtilities.Instance.GetWrapperFullName(column.ColumnName);
            // AllowDBNull is inverted: a column that disallows nulls gets NOT NULL, and one that
            // allows them gets NULL.
            return $"ALTER TABLE {tableName} MODIFY ({columnName} {Common.GetRequireConstraint(!column.AllowDBNull)})";
        }

        public string GetAddColumnUniqueSql(string tableSchema, string tableName, string columnName)
        {
            // Each call gets a fresh random constraint name from Common.GetUniqueConstraint.
            return $"ALTER TABLE {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {Common.GetUniqueConstraint(tableName, columnName)}";
        }

        /// <summary>
        /// Each listed constraint gets its own DROP CONSTRAINT clause within one statement.
        /// </summary>
        public string GetDropColumnUniqueSql(string tableSchema, string tableName, List<string> uniqueConstraintNames)
        {
            // The list must not be empty, or DROP CONSTRAINT is left with no name. Example: [A, B]
            // yields ALTER TABLE <table> DROP CONSTRAINT <A> DROP CONSTRAINT <B>.
            var objectNames = uniqueConstraintNames.Select(n => OracleDBUtilities.Instance.GetObjectNameWithSeparator(n));
            return $"ALTER TABLE {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP CONSTRAINT {string.Join(" DROP CONSTRAINT ", objectNames)}";
        }

        #endregion 语句

        #region 内部辅助 Method

        /// <summary>
        /// Builds the unparenthesised MODIFY prefix used by GetMigrateColumnSql, to which the type,
        /// default and nullability are appended.
        /// </summary>
        private string GetModifyColumnSqlHeader(string tableSchema, string tableName, string columnName)
        {
            tableName = OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema);
            columnName = OracleDBUtilities.Instance.GetObjectNameWithSeparator(columnName);
            return $"ALTER TABLE {tableName} MODIFY {columnName}";
        }

        #endregion 内部辅助 Method
    }
}
