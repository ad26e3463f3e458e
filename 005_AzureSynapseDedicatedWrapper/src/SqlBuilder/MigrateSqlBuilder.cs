/*
 * Builds the statements for each migration step by passing each request to a builder for tables,
 * columns, primary keys, views or stored procedures. Every method returns a sequence of statements
 * for the caller to run in order. Creating a table, or adding a column, also gives a nonclustered
 * index statement when the column FGC_UpdateHelp is involved. The other methods yield one
 * statement or hand back the helper's sequence unchanged. Methods that use yield run lazily, so no
 * SQL is built until the sequence is enumerated.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.SqlBuilders;

namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    public class MigrateSqlBuilder : IMigrateSqlBuilderBase
    {
        /// <summary>
        /// The CREATE TABLE comes first, because the index statement that may follow refers to the
        /// new table.
        /// </summary>
        public IEnumerable<string> GetCreateTableSql(string destSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            yield return TableSqlBuilder.GetCreateTableSql(destSchema, tableName, columnDefines, pkDefine);

            // The name match ignores case, so a column named fgc_updatehelp also gets the index.
            if (columnDefines.Any(t => StringComparer.InvariantCultureIgnoreCase.Compare(t.Name, "FGC_UpdateHelp") == 0))
            {
                yield return TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, FgcDBNameManager.UpdateHelpColumnTableIndexName,
                    new List<string> { "FGC_UpdateHelp" }, false);
            }
        }

        public IEnumerable<string> GetRenameTableSql(string destSchema, string oldTableName, string newTableName)
        {
            yield return TableSqlBuilder.GetRenameTableSql(destSchema, oldTableName, newTableName);
        }
        public IEnumerable<string> GetCreateColumnSql(string destSchema, string tableName, FgcColumnDefine columnDefine)
        {
            // The index statement follows the add-column statement, since it needs the column to
            // exist.
            yield return new AlterTableColumnSqlBuilder().GetAddColumnSql(destSchema, tableName, columnDefine);
            if (StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0)
            {
                yield return TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, FgcDBNameManager.UpdateHelpColumnTableIndexName,
                   new List<string> { "FGC_UpdateHelp" }, false);
            }
        }
        public IEnumerable<string> GetMigrateColumnSql(string destSchema, string tableName, FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine)
        {
            // Hands back the helper's sequence as is, so the helper decides how many statements a
            // column change needs.
            return new AlterTableColumnSqlBuilder().GetMigrateColumnSql(destSchema, tableName, oldColumnDefine, newColumnDefine);
        }

        public IEnumerable<string> GetAddPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            return new PrimaryKeySqlBuilder().GetAddPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        /// <summary>
        /// Dropping and adding keys are two separate methods, and each passes both the old and the
        /// new key definition to the helper.
        /// </summary>
        public IEnumerable<string> GetDropPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            return new PrimaryKeySqlBuilder().GetDropPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        public IEnumerable<string> GetCreateViewSql(string destSchema, string viewName, string createSql)
        {
            // Yields the single statement so that it fits the sequence return type.
            yield return new ViewSqlBuilder().GetCreateViewSql(destSchema, viewName, createSql);
        }

        public IEnumerable<string> GetMigrateViewSql(string destSchema, string oldViewName, string newViewName, string createSql)
        {
            // Migrating a view, like migrating a stored procedure below, returns the helper's
            // sequence directly.
            return new ViewSqlBuilder().GetMigrateViewSql(destSchema, oldViewName, newViewName, createSql);
        }
        public IEnumerable<string> GetCreateStoredProcedureSql(string destSchema, string storedProcedureName, string createDefinition)
        {
            yield return new StoredProcedureSqlBuilder().GetCreateProcedureSql(destSchema, storedProcedureName, createDefinition);
        }

        public IEnumerable<string> GetMigrateStoredProcedureSql(string destSchema, string oldStoredProcedureName, string newStoredProcedureName, string createDefinition)
        {
            return new StoredProcedureSqlBuilder().GetMigrateProcedureSql(destSchema, oldStoredProcedureName, newStoredProcedureName, createDefinition);
        }
    }
}
