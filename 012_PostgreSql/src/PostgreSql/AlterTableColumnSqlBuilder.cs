/*
 * Builds PostgreSQL ALTER TABLE statements that change one column at a time: adding, retyping,
 * renaming and dropping it, and switching its identity, NOT NULL, default and unique settings.
 * Every statement names the table through NpgsqlDButilities.Instance.GetWrapperFullName(tableName,
 * tableSchema) and the column through GetObjectNameWithSeparator, so the quoting is done in one
 * place. The migrate method compares an old and a new column definition and yields small
 * single-purpose statements. Its order removes old constraints and identity first, renames, and
 * adds new settings last. The methods only return SQL text; callers run the statements in the
 * order they are yielded.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;

namespace PostgreSql
{
    /// <summary>
    /// Holds no fields, so each method's result depends only on its arguments, and a new instance
    /// per call, as MigrateSqlBuilder creates, behaves the same as a shared one.
    /// </summary>
    class AlterTableColumnSqlBuilder
    {
        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public string GetAddColumnSql(string tableSchema, string tableName, DataColumn column)
        {
            // The column clause built by CreateColumnSqlBuilder is placed after ADD unchanged;
            // this overload never adds a unique constraint.
            var createColumnSql = new CreateColumnSqlBuilder().CreateColumnSql(column);
            return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {createColumnSql}";
        }

        /// <summary>
        /// Iterator method: no SQL is built until the caller enumerates it. The unique constraint
        /// comes as a second statement because it can only be added once the column exists.
        /// </summary>
        public IEnumerable<string> GetAddColumnSql(string tableSchema, string tableName, FgcColumnDefine columnDefine)
        {
            var createColumnSql = new CreateColumnSqlBuilder().CreateColumnSql(columnDefine);
            yield return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {createColumnSql}";

            // Example: a unique column named Code yields two statements, first ALTER TABLE ... ADD
            // with the column clause, then ALTER TABLE ... ADD with the unique constraint for
            // Code.
            if (columnDefine.IsUnique)
            {
                yield return GetAddColumnUniqueSql(tableSchema, tableName, columnDefine.Name);
            }
        }

        /// <summary>
        /// Lazy iterator that turns the flags from PropertyDiff into statements, one or more per
        /// changed property. Steps that use oldColumnDefine.Name (identity drop) come before the
        /// rename. Steps that use newColumnDefine.Name come after it, so each statement refers to
        /// the column by the name it has at that moment.
        /// </summary>
        public IEnumerable<string> GetMigrateColumnSql(string tableSchema, string tableName, FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine)
        {
            var propertyDiff = oldColumnDefine.PropertyDiff(newColumnDefine);

            if (propertyDiff.HasFlag(ColumnPropertyType.IsUnique))
            {
                if (oldColumnDefine.IsUnique)
                {
                    // Old unique constraints are dropped by constraint name, not by column name.
                    // If the old column is unique but its name list is null or empty, nothing is
                    // dropped here.
                    if (oldColumnDefine.UQConstraintNames?.Any() == true)
                    {
                        foreach (var uqConstraintName in oldColumnDefine.UQConstraintNames)
                        {
                            yield return TableSqlBuilder.GetDropConstraintSql(tableSchema, tableName, uqConstraintName);
                        }
                    }
                }
            }

            if (propertyDiff.HasFlag(ColumnPropertyType.AutoIncrement))
            {
                if (oldColumnDefine.AutoIncrement)
                {
                    // Uses the old column name, so it must run before the rename step below.
                    yield return GetDropColumnAutoIncrementSql(tableSchema, tableName, oldColumnDefine.Name);
                }
            }


            if (propertyDiff.HasFlag(ColumnPropertyType.Name))
            {
                yield return GetRenameColumnSql(tableSchema, tableName, oldColumnDefine.Name, newColumnDefine.Name);
            }

            if (propertyDiff.HasFlag(ColumnPropertyType.DataType))
            {
                yield return GetAlterColumnTypeSql(tableSchema, tableName, newColumnDefine);
            }

            // Example: IsUnique false to true drops nothing above and adds the constraint here;
            // true to false drops the recorded constraints above and adds nothing here.
            if (propertyDiff.HasFlag(ColumnPropertyType.IsUnique) && newColumnDefine.IsUnique)
            {
                yield return GetAddColumnUniqueSql(tableSchema, tableName, newColumnDefine.Name);
            }

            if (propertyDiff.HasFlag(ColumnPropertyType.DefaultValue))
            {
                yield return GetAlterColumnDefaultValueSql(tableSchema, tableName, newColumnDefine.Name, newColumnDefine.DefaultValue);
            }

            if (propertyDiff.HasFlag(ColumnPropertyType.Require))
            {
                yield return GetAlterColumnRequireSql(tableSchema, tableName, newColumnDefine.Name, newColumnDefine.Require);
            }

            // The identity is added last, after any type, default and NOT NULL change, using the
            // new name and the new seed and step.
            if (propertyDiff.HasFlag(ColumnPropertyType.AutoIncrement) && newColumnDefine.AutoIncrement)
            {
                yield return GetAddColumnAutoIncrementSql(tableSchema, tableName, newColumnDefine);
            }

        }
        /// <summary>
        /// 修改字段类型
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public string GetAlterColumnTypeSql(string tableSchema, string tableName, DataColumn column)
        {
            // DataColumn overload: the PostgreSQL type name is derived by Common.GetTypeName from
            // the column.
            return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName,tableSchema)} ALTER COLUMN {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(column.ColumnName)} TYPE {Common.GetTypeName(column)}";
        }

        public string GetAlterColumnTypeSql(string tableSchema, string tableName, FgcColumnDefine column)
        {
            // The new DBType text is used verbatim. Without a USING clause, PostgreSQL converts
            // existing values only where an assignment cast exists; otherwise the statement fails.
            return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(column.Name)} TYPE {column.DBType}";
        }

        public string GetAddColumnAutoIncrementSql(string tableSchema, string tableName, FgcColumnDefine column)
        {
            // Example: seed 1 and step 1 give ADD GENERATED BY DEFAULT AS IDENTITY (START WITH 1
            // INCREMENT BY 1). BY DEFAULT still allows explicit values to be inserted.
            return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(column.Name)} ADD GENERATED BY DEFAULT AS IDENTITY (START WITH {column.AutoIncrementSeed} INCREMENT BY {column.AutoIncrementStep})";
        }

        public string GetDropColumnAutoIncrementSql(string tableSchema, string tableName, string columnName)
        {
            // PostgreSQL rejects DROP IDENTITY on a column that is not an identity; the migrate
            // method emits this only when the old definition has AutoIncrement set.
            return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(columnName)} DROP IDENTITY";
        }

        public string GetAlterColumnRequireSql(string tableSchema, string tableName, string columnName, bool require)
        {
            if (require)
            {
                return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(columnName)} SET NOT NULL";
            }
            else
            {
                return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(columnName)} DROP NOT NULL";
            }
        }

        public string GetAlterColumnDefaultValueSql(string tableSchema, string tableName, string columnName, object defaultValue)
        {
            // An empty default, as judged by IsEmpty, removes the default entirely. Any other
            // value is turned into literal SQL text by Common.GetInsertFormatValue and embedded
            // directly, not passed as a parameter.
            if (defaultValue.IsEmpty())
            {
                return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(columnName)} DROP DEFAULT";
            }
            else
            {
                return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(columnName)} SET DEFAULT {Common.GetInsertFormatValue(defaultValue)}";
            }
        }

        /// <summary>
        /// 删除字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string GetDropColumnSql(string tableSchema, string tableName,string columnName)
        {
            // Dropping a column also drops constraints and indexes that use only that column, as
            // PostgreSQL does for DROP COLUMN.
            return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP COLUMN {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(columnName)}";
        }

        /// <summary>
        /// 重命名字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="oldColumnName"></param>
        /// <param name="newColumnName"></param>
        /// <returns></returns>
        public string GetRenameColumnSql(string tableSchema, string tableName, string oldColumnName, string newColumnName)
        {
            // Both names are quoted separately. Later statements in the same migration must use
            // newColumnName.
            return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} RENAME COLUMN {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(oldColumnName)} TO {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(newColumnName)}";
        }

        /// <summary>
        /// 添加唯一性
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string GetAddColumnUniqueSql(string tableSchema, string tableName, string columnName)
        {
            // The constraint clause, and therefore the constraint's name, comes from
            // Common.GetUniqueConstraint(columnName).
            return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {Common.GetUniqueConstraint(columnName)}";
        }
    }
}
