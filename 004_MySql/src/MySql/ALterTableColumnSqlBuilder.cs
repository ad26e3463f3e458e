/*
 * Builds MySQL ALTER TABLE statements for one column at a time: adding, dropping, renaming or
 * redefining a column, adding and dropping its unique indexes, and changing its default. Table and
 * column names are wrapped through MySqlDButilities, and the column definition text comes from
 * CreateColumnSqlBuilder. GetMigrateColumnSql compares an old and a new column definition and
 * yields statements whose order matters. Old unique indexes and the old default are dropped before
 * the CHANGE COLUMN, and the new unique index is added after it. No method runs SQL; callers
 * execute the returned strings.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace MySql
{
    internal class AlterTableColumnSqlBuilder
    {
        /// <summary>
        /// Passing needEndChar as false leaves off the trailing semicolon, so the clause can be
        /// joined into a larger script. The column text comes from CreateColumnSql and includes
        /// UNIQUE when the column is unique.
        /// </summary>
        public string GetAddColumnSql(string tableName, DataColumn column, bool needEndChar = true)
        {
            string result = "ALTER TABLE " + MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName) + " ADD " + new CreateColumnSqlBuilder().CreateColumnSql(column);
            if (needEndChar)
            {
                return result + ";";
            }
            return result;
        }

        /// <summary>
        /// Adds a TIMESTAMP(6) column that MySQL fills on insert and refreshes on every update of
        /// the row; the passed column supplies only its name.
        /// </summary>
        public string GetAddRowVersionColumnSql(string tableName, DataColumn column, bool needEndChar = true)
        {
            string result = "ALTER TABLE " + MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName) + " ADD " + new CreateColumnSqlBuilder().CreateTimeStampColumnSql(column);
            if (needEndChar)
            {
                return result + ";";
            }
            return result;
        }


        public string GetAddColumnSql(string tableName, FgcColumnDefine columnDefine)
        {
            return $"ALTER TABLE {MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName)} ADD {new CreateColumnSqlBuilder().CreateColumnSql(columnDefine)};";
        }


        public string GetDropColumnSql(string tableName, string columnName)
        {
            return $"ALTER TABLE {MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName)} DROP COLUMN {MySqlDButilities.Instance.GetObjectNameWithSeparator(columnName)};";
        }

        /// <summary>
        /// CHANGE COLUMN renames and redefines the column in one statement. The definition is built
        /// without UNIQUE, so this statement never adds a unique index.
        /// </summary>
        public string GetChangeColumnSql(string tableName, string oldColumnName, DataColumn newColumn)
        {
            var columnStr = new CreateColumnSqlBuilder().CreateColumnSql(newColumn, false);

            return $"ALTER TABLE {MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName)} CHANGE COLUMN {MySqlDButilities.Instance.GetObjectNameWithSeparator(oldColumnName)} {columnStr};";
        }

        /// <summary>
        /// Example: a column renamed from A to B that also becomes unique yields CHANGE COLUMN A
        /// with B's definition, then ADD UNIQUE on B. If the column instead stops being unique and
        /// has constraint names, the first statement drops those indexes. Statements are produced
        /// lazily, only as the caller enumerates.
        /// </summary>
        public IEnumerable<string> GetMigrateColumnSql(string tableName, FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine)
        {
            var diff = oldColumnDefine.PropertyDiff(newColumnDefine);

            if ((diff & ColumnPropertyType.UniqueConstraint) == ColumnPropertyType.UniqueConstraint
                && oldColumnDefine.IsUnique
                && (oldColumnDefine.UQConstraintNames?.Any() ?? false))
            {
                yield return GetDropColumnUniqueConstraintSql(tableName, oldColumnDefine.UQConstraintNames);
            }

            // The old default is dropped only when one exists; an empty old default skips this
            // statement.
            if ((diff & ColumnPropertyType.DefaultValue) == ColumnPropertyType.DefaultValue
                && !oldColumnDefine.DefaultValue.IsEmpty())
            {
                yield return $"ALTER TABLE {MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName)} ALTER {MySqlDButilities.Instance.GetObjectNameWithSeparator(oldColumnDefine.Name)} DROP DEFAULT;";
            }

            if ((diff & ColumnPropertyType.Name) == ColumnPropertyType.Name
                || (diff & ColumnPropertyType.DBType) == ColumnPropertyType.DBType
                || (diff & ColumnPropertyType.Require) == ColumnPropertyType.Require
                || (diff & ColumnPropertyType.NullableConstraint) == ColumnPropertyType.NullableConstraint
                || (diff & ColumnPropertyType.DefaultValue) == ColumnPropertyType.DefaultValue)
            {
                // Built with isNeedToSetUnique false, so unique handling is left to the separate
                // drop and add statements around this one.
                var columnStr = new CreateColumnSqlBuilder().CreateColumnSql(newColumnDefine, false);
                yield return $"ALTER TABLE {MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName)} CHANGE COLUMN {MySqlDButilities.Instance.GetObjectNameWithSeparator(oldColumnDefine.Name)} {columnStr};";
            }

            // Runs last, so the index is created on the column's new name.
            if ((diff & ColumnPropertyType.UniqueConstraint) == ColumnPropertyType.UniqueConstraint
                && newColumnDefine.IsUnique)
            {
                yield return GetAddColumnUniqueSql(tableName, newColumnDefine.Name);
            }
        }

        public string GetAddColumnUniqueSql(string tableName, string columnName)
        {
            return $"ALTER TABLE {MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName)} ADD UNIQUE({MySqlDButilities.Instance.GetObjectNameWithSeparator(columnName)});";
        }

        /// <summary>
        /// All names go into one ALTER TABLE joined by commas; for names a and b the text is DROP
        /// INDEX a,DROP INDEX b, with each name wrapped.
        /// </summary>
        public string GetDropColumnUniqueConstraintSql(string tableName, List<string> constraintList)
        {
            var dropConstraintListClauses = constraintList.Select((c) => "DROP INDEX " + MySqlDButilities.Instance.GetObjectNameWithSeparator(c));
            return $"ALTER TABLE {MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName)} {string.Join(",", dropConstraintListClauses)};";
        }

        /// <summary>
        /// Here the table name is qualified with the schema through GetWrapperFullName, and the
        /// result has no trailing semicolon. An empty default, as judged by IsEmpty, drops the
        /// default; any other value is formatted by Common.GetInsertFormatValue.
        /// </summary>
        public string GetAlterColumnDefaultValueSql(string tableSchema, string tableName, string columnName, object defaultValue)
        {
            if (defaultValue.IsEmpty())
            {
                return $"ALTER TABLE {MySqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {MySqlDButilities.Instance.GetObjectNameWithSeparator(columnName)} DROP DEFAULT";
            }
            return $"ALTER TABLE {MySqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {MySqlDButilities.Instance.GetObjectNameWithSeparator(columnName)} SET DEFAULT {Common.GetInsertFormatValue(defaultValue)}";
        }
    }
}
