/*
 * Implements the migration SQL interface for PostgreSQL by passing each request to the matching
 * table, column, primary key, view or stored procedure builder. Every method returns a sequence of
 * statements to run in order. Table and column creation also add a nonclustered index whenever a
 * column named FGC_UpdateHelp is involved. The name comparison ignores case, and the index name
 * comes from ForguncyCoreUtilities.FgcDBNameManager.
 */
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PostgreSql
{
    public class MigrateSqlBuilder : IMigrateSqlBuilderBase
    {
        /// <summary>
        /// Iterator: the CREATE TABLE statement comes first, so the optional index that follows
        /// refers to an existing table.
        /// </summary>
        public IEnumerable<string> GetCreateTableSql(string destSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            yield return TableSqlBuilder.GetCreateTableSql(destSchema, tableName, columnDefines, pkDefine);
            // The comparison ignores case, so a column named fgc_updatehelp also matches, but the
            // index is always created on the column spelled FGC_UpdateHelp.
            if (columnDefines.Any(columnDefine => StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0))
            {
                yield return TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, ForguncyCoreUtilities.FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string> { "FGC_UpdateHelp" }, false);
            }
        }

        public IEnumerable<string> GetRenameTableSql(string destSchema, string oldTableName, string newTableName)
        {
            yield return TableSqlBuilder.GetRenameTableSql(destSchema, oldTableName, newTableName);
        }

        /// <summary>
        /// Statements come from AlterTableColumnSqlBuilder: the ADD COLUMN statement and, for a
        /// unique column, the unique constraint.
        /// </summary>
        public IEnumerable<string> GetCreateColumnSql(string destSchema, string tableName, FgcColumnDefine columnDefine)
        {
            var alterTableColumnSqlBuilder = new AlterTableColumnSqlBuilder();
            var allsql = alterTableColumnSqlBuilder.GetAddColumnSql(destSchema, tableName, columnDefine);

            if (StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0)
            {
                // Append only extends the lazy sequence, so the index statement is yielded after
                // the column statements. Example: adding a unique FGC_UpdateHelp column yields the
                // add, the unique constraint, then the index.
                allsql = allsql.Append(TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema,tableName,ForguncyCoreUtilities.FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string> { "FGC_UpdateHelp" }, false));
            }
            return allsql;
        }

        public IEnumerable<string> GetMigrateColumnSql(string destSchema, string tableName, FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine)
        {
            var alterTableColumnSqlBuilder = new AlterTableColumnSqlBuilder();
            return alterTableColumnSqlBuilder.GetMigrateColumnSql(destSchema, tableName, oldColumnDefine, newColumnDefine);
        }

        /// <summary>
        /// Adding and dropping primary keys are separate calls. Each yields nothing when the old
        /// and new key definitions are property-equal.
        /// </summary>
        public IEnumerable<string> GetAddPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            var primaryKeySqlBuilder = new PrimaryKeySqlBuilder();
            return primaryKeySqlBuilder.GetAddPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        public IEnumerable<string> GetDropPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            var primaryKeySqlBuilder = new PrimaryKeySqlBuilder();
            return primaryKeySqlBuilder.GetDropPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        public IEnumerable<string> GetCreateViewSql(string destSchema, string viewName, string createSql)
        {
            var viewSqlBuilder = new ViewSqlBuilder();
            // The view text is passed to ViewSqlBuilder; any schema handling is done there.
            yield return viewSqlBuilder.GetCreateViewSql(destSchema, viewName, createSql);
        }

        public IEnumerable<string> GetMigrateViewSql(string destSchema, string oldViewName, string newViewName, string createSql)
        {
            var viewSqlBuilder = new ViewSqlBuilder();
            return viewSqlBuilder.GetMigrateViewSql(destSchema, oldViewName, newViewName, createSql);
        }

        public IEnumerable<string> GetCreateStoredProcedureSql(string destSchema, string storedProcedureName, string createDefinition)
        {
            var storedProcedureSqlBuilder = new StoredProcedureSqlBuilder();
            // Wrapped in an iterator so that it matches the sequence return type of the interface.
            yield return storedProcedureSqlBuilder.GetCreateProcedureSql(destSchema, storedProcedureName, createDefinition);
        }
        
        public IEnumerable<string> GetMigrateStoredProcedureSql(string destSchema, string oldStoredProcedureName, string newStoredProcedureName, string createDefinition)
        {
            var storedProcedureSqlBuilder = new StoredProcedureSqlBuilder();
            return storedProcedureSqlBuilder.GetMigrateProcedureSql(destSchema, oldStoredProcedureName, newStoredProcedureName, createDefinition);
        }
    }
}
