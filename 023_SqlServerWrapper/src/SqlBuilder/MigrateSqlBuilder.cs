/*
 * Implements IMigrateSqlBuilderBase for SQL Server by handing each migration step to a dedicated
 * builder and returning its statements as sequences. Table creation and column addition also add a
 * nonclustered index when a column named FGC_UpdateHelp is present, matched case-insensitively.
 * Methods that use yield build nothing until the caller enumerates, while the others return the
 * inner builder's sequence directly.
 */
using GrapeCity.Forguncy.DataBaseApi;
using ForguncyCoreUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerWrapper.SqlBuilder
{
    public class MigrateSqlBuilder : IMigrateSqlBuilderBase
    {
        public IEnumerable<string> GetCreateTableSql(string destSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            yield return TableSqlBuilder.GetCreateTableSql(destSchema, tableName, columnDefines, pkDefine);

            // Case-insensitive match, so fgc_updatehelp also gets the index; it is yielded after
            // CREATE TABLE because the table must exist first.
            if(columnDefines.Any(columnDefine => StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0))
            {
                // The index name comes from FgcDBNameManager.UpdateHelpColumnTableIndexName and
                // the index covers only FGC_UpdateHelp.
                yield return TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string> { "FGC_UpdateHelp" }, false);
            }
        }

        public IEnumerable<string> GetRenameTableSql(string destSchema, string oldTableName, string newTableName)
        {
            yield return TableSqlBuilder.GetRenameTableSql(destSchema, oldTableName, newTableName);
        }

        public IEnumerable<string> GetCreateColumnSql(string destSchema, string tableName, FgcColumnDefine columnDefine)
        {
            AlterTableColumnSqlBuilder sqlBuilder = new AlterTableColumnSqlBuilder();
            yield return sqlBuilder.GetAddColumnSql(destSchema, tableName, columnDefine);
            // Same index rule for a column added to an existing table, yielded after the ADD so
            // the column exists first.
            if (StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0)
            {
                yield return TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string> { "FGC_UpdateHelp" }, false);
            }
        }

        public IEnumerable<string> GetMigrateColumnSql(string destSchema, string tableName, FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine)
        {
            AlterTableColumnSqlBuilder sqlBuilder = new AlterTableColumnSqlBuilder();
            // The returned iterator yields dropped constraints, rename, ALTER COLUMN and new
            // constraints in that order.
            return sqlBuilder.GetMigrateColumnSql(destSchema, tableName, oldColumnDefine, newColumnDefine);
        }

        public IEnumerable<string> GetAddPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            PrimaryKeySqlBuilder builder = new PrimaryKeySqlBuilder();
            // Both old and new primary key definitions are passed, leaving what to change to
            // PrimaryKeySqlBuilder.
            return builder.GetAddPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        public IEnumerable<string> GetDropPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            PrimaryKeySqlBuilder builder = new PrimaryKeySqlBuilder();
            return builder.GetDropPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        public IEnumerable<string> GetCreateViewSql(string destSchema, string viewName, string createSql)
        {
            ViewSqlBuilder sqlBuilder = new ViewSqlBuilder();
            yield return sqlBuilder.GetCreateViewSql(destSchema, viewName, createSql);
        }

        public IEnumerable<string> GetMigrateViewSql(string destSchema, string oldViewName, string newViewName, string createSql)
        {
            ViewSqlBuilder sqlBuilder = new ViewSqlBuilder();
            return sqlBuilder.GetMigrateViewSql(destSchema, oldViewName, newViewName, createSql);
        }

        public IEnumerable<string> GetCreateStoredProcedureSql(string destSchema, string storedProcedureName, string createDefinition)
        {
            StoredProcedureSqlBuilder sqlBuilder = new StoredProcedureSqlBuilder();
            yield return sqlBuilder.GetCreateProcedureSql(destSchema, storedProcedureName, createDefinition);
        }

        public IEnumerable<string> GetMigrateStoredProcedureSql(string destSchema,  string oldStoredProcedureName, string newStoredProcedureName,
            string createDefinition)
        {
            StoredProcedureSqlBuilder sqlBuilder = new StoredProcedureSqlBuilder();
            return sqlBuilder.GetMigrateProcedureSql(destSchema, oldStoredProcedureName, newStoredProcedureName, createDefinition);
        }
    }
}
