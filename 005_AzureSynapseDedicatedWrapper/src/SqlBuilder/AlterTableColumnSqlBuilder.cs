/*
 * Builds the ALTER TABLE and sp_rename statements that add, rename, retype, constrain and drop
 * single columns of a schema-qualified table. New column definitions come from
 * CreateColumnSqlBuilder, while retyping restates the full type and nullability through one
 * private helper. GetMigrateColumnSql compares an old and a new FgcColumnDefine and yields an
 * ordered batch. The old unique and default constraints are dropped first, then the column is
 * renamed, then its type is changed. Last, the new unique and default constraints are added under
 * the new name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using Microsoft.Data.SqlClient;

namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    internal class AlterTableColumnSqlBuilder
    {
        public string GetAddColumnSql(string tableSchema, string tableName, DataColumn column)
        {
            var sqlSegment = new CreateColumnSqlBuilder().CreateColumnSql(column);

            return $"ALTER TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {sqlSegment};";
        }

        public string GetAddColumnSql(string tableSchema, string tableName, FgcColumnDefine columnDefine)
        {
            var sqlSegment = new CreateColumnSqlBuilder().CreateColumnSql(columnDefine);

            return $"ALTER TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD {sqlSegment};";
        }

        public string GetRenameColumnSql(string tableSchema, string tableName, string oldColumnName, string newColumnName)
        {
            // Escapes two layers: ] is doubled inside the bracketed old column name, and ' is
            // doubled so each argument stays one N'' literal. For example, old name a]b becomes
            // [a]]b]. The new name is passed bare, as sp_rename expects.
            return $"EXEC sp_rename N'{AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)?.Replace("'", "''")}.[{oldColumnName?.Replace("]", "]]").Replace("'", "''")}]', N'{newColumnName?.Replace("'", "''")}', 'COLUMN';";
        }

        public IEnumerable<string> GetMigrateColumnSql(string tableSchema, string tableName,
            FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine)
        {
            // diff is a flag set of the properties that differ; each branch below tests one flag,
            // so one call can yield several statements.
            var diff = oldColumnDefine.PropertyDiff(newColumnDefine);

            // Old unique constraints are dropped by their recorded names, and only when the old
            // column was unique and those names are known.
            if (diff.HasFlag(ColumnPropertyType.UIsUnique) && oldColumnDefine.IsUnique && oldColumnDefine.UQConstraintNames?.Any() == true)
            {
                foreach (var constraint in oldColumnDefine.UQConstraintNames)
                {
                    yield return TableSqlBuilder.GetDropConstraintSql(tableSchema, tableName, constraint);
                }
            }

            // Defaults follow the same rule: drop only when the old column had a non-empty default
            // with recorded constraint names.
            if (diff.HasFlag(ColumnPropertyType.UDefaultValue) && !oldColumnDefine.DefaultValue.IsEmpty() &&
                oldColumnDefine.DKConstraintNames?.Any() == true)
            {
                foreach (var constraint in oldColumnDefine.DKConstraintNames)
                {
                    yield return TableSqlBuilder.GetDropConstraintSql(tableSchema, tableName, constraint);
                }
            }

            // The rename comes before the alter and re-add steps because those steps address the
            // column by newColumnDefine.Name.
            if (diff.HasFlag(ColumnPropertyType.UName))
            {
                yield return GetRenameColumnSql(tableSchema, tableName, oldColumnDefine.Name, newColumnDefine.Name);
            }

            // A change in either type or required flag restates both, because ALTER COLUMN
            // replaces the whole definition. For example, making a column required keeps the new
            // DBType and adds NOT NULL.
            if (diff.HasFlag(ColumnPropertyType.UType) || diff.HasFlag(ColumnPropertyType.URequire))
            {
                yield return GetAlterColumnDefineSqlInternal(tableSchema, tableName, newColumnDefine.Name,
                    newColumnDefine.DBType, newColumnDefine.Require);
            }

            // Re-added only when the new column is unique; if uniqueness was turned off, the drop
            // above is the only statement.
            if (diff.HasFlag(ColumnPropertyType.UIsUnique) && newColumnDefine.IsUnique)
            {
                yield return GetAddColumnUniqueSql(tableSchema, tableName, newColumnDefine.Name);
            }

            if (diff.HasFlag(ColumnPropertyType.UDefaultValue) && !newColumnDefine.DefaultValue.IsEmpty())
            {
                yield return GetAddColumnDefaultValueSql(tableSchema, tableName, newColumnDefine.Name,
                    newColumnDefine.DefaultValue);
            }
        }

        public string GetDropColumnSql(string tableSchema, string tableName, string columnName)
        {
            return $"ALTER TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP COLUMN {AzureSynapseDButilities.Instance.GetWrapperFullName(columnName)};";
        }

        /// <summary>
        /// All three alter variants produce identical SQL: the type comes from Common.GetTypeName
        /// without options, and NOT NULL is used when AllowDBNull is false.
        /// </summary>
        public string GetAlterColumnTypeSql(string tableSchema, string tableName, DataColumn newColumn)
        {
            return GetAlterColumnDefineSqlInternal(tableSchema, tableName, newColumn);
        }

        public string GetAlterColumnLengthSql(string tableSchema, string tableName, DataColumn newColumn)
        {
            return GetAlterColumnDefineSqlInternal(tableSchema, tableName, newColumn);
        }

        public string GetAlterColumnRequireSql(string tableSchema, string tableName, DataColumn newColumn)
        {
            return GetAlterColumnDefineSqlInternal(tableSchema, tableName, newColumn);
        }


        /// <summary>
        /// Each call builds a fresh name from a 32-hex-digit Guid, so two calls give different
        /// constraint names; the constraint is declared NOT ENFORCED.
        /// </summary>
        public string GetAddColumnUniqueSql(string tableSchema, string tableName, string columnName)
        {
            // UK_TableName_RandomID
            var ukName = AzureSynapseDButilities.Instance.GetWrapperFullName($"UK_{tableName}_{Guid.NewGuid().ToString("N")}");
            return $"ALTER TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD CONSTRAINT {ukName} UNIQUE ({AzureSynapseDButilities.Instance.GetWrapperFullName(columnName)}) NOT ENFORCED;";
        }

        public string GetDropColumnUniqueConstraintSql(string tableSchema, string tableName,
            List<string> uniqueConstraintNames)
        {
            return GetDropConstraintSqlInternal(tableSchema, tableName, uniqueConstraintNames);
        }

        public string GetAddColumnDefaultValueSql(string tableSchema, string tableName, string columnName,
            object defaultValue, string constraint = "")
        {
            // DK_TableName_RandomID
            var dkName = AzureSynapseDButilities.Instance.GetWrapperFullName($"DK_{tableName}_{Guid.NewGuid().ToString("N")}");
            // A supplied constraint name replaces the generated one, which lets a caller recreate
            // a default under a known name.
            if (!string.IsNullOrEmpty(constraint))
            {
                dkName = AzureSynapseDButilities.Instance.GetWrapperFullName(constraint);
            }
            // For example, the string it's becomes N'it''s' and true becomes 1.
            var defaultValueString = Common.GetInsertFormatValue(defaultValue);
            return $"ALTER TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD CONSTRAINT {dkName} DEFAULT {defaultValueString} FOR {AzureSynapseDButilities.Instance.GetWrapperFullName(columnName)};";
        }

        public string GetDropColumnDefaultConstraintSql(string tableSchema, string tableName,
            List<string> defaultConstraintNames)
        {
            return GetDropConstraintSqlInternal(tableSchema, tableName, defaultConstraintNames);
        }

        private string GetAlterColumnDefineSqlInternal(string tableSchema, string tableName, DataColumn newColumn)
        {
            var type = Common.GetTypeName(newColumn);
            return GetAlterColumnDefineSqlInternal(tableSchema, tableName, newColumn.ColumnName, type,
                !newColumn.AllowDBNull);
        }

        /// <summary>
        /// Nullability is always written out: required gives NOT NULL, otherwise NULL.
        /// </summary>
        private string GetAlterColumnDefineSqlInternal(string tableSchema, string tableName, string columnName, string columnType,
            bool required)
        {
            string isNull = "NULL";
            if (required)
                isNull = "NOT NULL";
            return $"ALTER TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {AzureSynapseDButilities.Instance.GetWrapperFullName(columnName)} {columnType} {isNull};";
        }

        private string GetDropConstraintSqlInternal(string tableSchema, string tableName, List<string> constraintList)
        {
            // All names go into one DROP CONSTRAINT statement, separated by commas.
            var constraints = constraintList.Select(c => AzureSynapseDButilities.Instance.GetWrapperFullName(c));
            return
            $"ALTER TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP CONSTRAINT {string.Join(",", constraints)};";
        }
    }
}
