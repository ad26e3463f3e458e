/*
 * Implements IMigrateSqlBuilderBase for Tibero by handing each schema change to a specific
 * builder. TableSqlBuilder handles tables, AlterTableColumnSqlBuilder handles columns and
 * PrimaryKeySqlBuilder handles primary keys. ViewSqlBuilder and StoredProcedureSqlBuilder handle
 * views and procedures. Each method returns its statements as a sequence for the caller to run in
 * order. The only logic of its own concerns the FGC_UpdateHelp column: when a created table or a
 * newly added column has that name, compared case-insensitively, a nonclustered index on it is
 * added after the table or column statements.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TiberoDbWrapper
{
    public class MigrateSqlBuilder : IMigrateSqlBuilderBase
    {
        #region 新增表，新增列等基础SQL

        public IEnumerable<string> GetCreateTableSql(string destSchema,string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            yield return TableSqlBuilder.GetCreateTableSql(destSchema,tableName, columnDefines, pkDefine);

            // The index statement follows CREATE TABLE because the index needs the table to exist.
            if (columnDefines.Any(columnDefine =>
                    StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0))
            {
                yield return TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName,
                    FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string> { "FGC_UpdateHelp" }, false);
            }
        }

        public IEnumerable<string> GetRenameTableSql(string destSchema,string oldTableName, string newTableName)
        {
            yield return TableSqlBuilder.GetRenameTableSql(destSchema, oldTableName, newTableName);
        }

        /// <summary>
        /// The index statement is appended after the ADD COLUMN statement and any unique constraint
        /// statement, so the column exists before it is indexed; Append keeps the sequence
        /// deferred.
        /// </summary>
        public IEnumerable<string> GetCreateColumnSql(string destSchema, string tableName, FgcColumnDefine columnDefine)
        {
            AlterTableColumnSqlBuilder alterTableColumnSqlBuilder = new AlterTableColumnSqlBuilder();
            IEnumerable<string> result = alterTableColumnSqlBuilder.GetAddColumnSql(destSchema, tableName, columnDefine);
            if (StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0)
            {
                result = result.Append(TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName,
                    FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string> { "FGC_UpdateHelp" }, false));
            }
            return result;
        }

        public IEnumerable<string> GetMigrateColumnSql(string destSchema,string tableName, FgcColumnDefine oldColumnDefine,
            FgcColumnDefine newColumnDefine)
        {
            AlterTableColumnSqlBuilder sqlBuilder = new AlterTableColumnSqlBuilder();
            return sqlBuilder.GetMigrateColumnSql(destSchema, tableName, oldColumnDefine, newColumnDefine);
        }

        /// <summary>
        /// Yields nothing when the primary key definitions are equal; the drop counterpart below
        /// follows the same rule.
        /// </summary>
        public IEnumerable<string> GetAddPrimaryKeysSql(string destSchema,string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            PrimaryKeySqlBuilder sqlBuilder = new PrimaryKeySqlBuilder();
            return sqlBuilder.GetAddPrimaryKeysSql(destSchema,tableName, oldPrimaryKey, newPrimaryKey);
        }

        public IEnumerable<string> GetDropPrimaryKeysSql(string destSchema,string tableName, FgcPrimaryKeyDefine oldPrimaryKey,
            FgcPrimaryKeyDefine newPrimaryKey)
        {
            PrimaryKeySqlBuilder sqlBuilder = new PrimaryKeySqlBuilder();
            return sqlBuilder.GetDropPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        /// <summary>
        /// Because of yield, the ViewSqlBuilder is created only when the sequence is enumerated.
        /// </summary>
        public IEnumerable<string> GetCreateViewSql(string destSchema, string viewName, string createSql)
        {
            var viewSqlBuilder = new ViewSqlBuilder();
            yield return viewSqlBuilder.GetCreateViewSql(destSchema, viewName, createSql);
        }

        public IEnumerable<string> GetMigrateViewSql(string destSchema, string oldViewName, string newViewName, string createSql)
        {
            var viewSqlBuilder = new ViewSqlBuilder();
            return viewSqlBuilder.GetMigrateViewSql(destSchema, oldViewName, newViewName, createSql);
        }

        /// <summary>
        /// StoredProcedureSqlBuilder returns the procedure definition unchanged as the single
        /// statement.
        /// </summary>
        public IEnumerable<string> GetCreateStoredProcedureSql(string destSchema, string storedProcedureName, string createDefinition)
        {
            var storedProcedureSqlBuilder = new StoredProcedureSqlBuilder();
            yield return storedProcedureSqlBuilder.GetCreateProcedureSql(destSchema, storedProcedureName, createDefinition);
        }

        /// <summary>
        /// Yields a DROP of the old procedure name followed by the new definition.
        /// </summary>
        public IEnumerable<string> GetMigrateStoredProcedureSql(string destSchema, string oldStoredProcedureName, string newStoredProcedureName, string createDefinition)
        {
            var storedProcedureSqlBuilder = new StoredProcedureSqlBuilder();
            return storedProcedureSqlBuilder.GetMigrateProcedureSql(destSchema, oldStoredProcedureName, newStoredProcedureName, createDefinition);
        }
        #endregion
    }
}
