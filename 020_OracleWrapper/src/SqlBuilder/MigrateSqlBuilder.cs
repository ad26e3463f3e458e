/*
 * Produces migration statements for tables, columns, primary keys, views and stored procedures.
 * Each call creates a fresh builder and returns its statements as a sequence in execution order.
 * Only table and column creation add logic of their own: both treat the update-help column
 * specially and create an index for it. Methods that use yield return build nothing until the
 * sequence is enumerated.
 */
using Oracle.ManagedDataAccess.Client;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.Log;
using ForguncyCoreUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Types;

namespace OracleWrapper.SqlBuilder
{
    public class MigrateSqlBuilder : IMigrateSqlBuilderBase
    {
        public IEnumerable<string> GetCreateTableSql(string destSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            StringBuilder sb = new StringBuilder();
            // The check ignores case, so any spelling of the update-help column name switches to
            // the block form.
            bool useClob = columnDefines.Any(columnDefine => StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, FgcDBNameManager.UpdateHelpColumnName) == 0);
            // With that column present, the CREATE TABLE text is embedded in a quoted execute
            // immediate string, so literals inside it are built with doubled quotes.
            string createTableSql = TableSqlBuilder.GetCreateTableSql(destSchema, tableName, columnDefines, pkDefine, useClob ? Common.InsertValueQuoteWithEscape: Common.InsertValueQuote);
            if (useClob)
            {
                // The anonymous block creates the table and the index on the update-help column
                // together and is yielded as one string.
                sb.AppendLine("begin");
                sb.AppendLine($"    execute immediate '{createTableSql}';");
                string createNcSql = TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string>() { FgcDBNameManager.UpdateHelpColumnName }, false, false);
                sb.AppendLine($"    execute immediate '{createNcSql}';");
                sb.AppendLine("end;");
                yield return sb.ToString();
            }
            else
                yield return createTableSql;
        }

        public IEnumerable<string> GetRenameTableSql(string destSchema, string oldTableName, string newTableName)
        {
            yield return TableSqlBuilder.GetRenameTableSql(destSchema, oldTableName, newTableName);
        }

        public IEnumerable<string> GetCreateColumnSql(string destSchema, string tableName, GrapeCity.Forguncy.DataBaseApi.FgcColumnDefine columnDefine)
        {
            AlterTableColumnSqlBuilder alterTableColumnPreBuilder = new AlterTableColumnSqlBuilder();
            // Add-column statements, including any separate unique constraint, come before the
            // index.
            var sqls = alterTableColumnPreBuilder.GetAddColumnSql(destSchema, tableName, columnDefine);
            if (StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, FgcDBNameManager.UpdateHelpColumnName) == 0)
            {
                // Append keeps the sequence lazy and places the index creation after the column
                // exists.
                sqls = sqls.Append(TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string>() { FgcDBNameManager.UpdateHelpColumnName }, false, true));
            }
            return sqls;
        }

        public IEnumerable<string> GetMigrateColumnSql(string destSchema, string tableName, GrapeCity.Forguncy.DataBaseApi.FgcColumnDefine oldColumnDefine, GrapeCity.Forguncy.DataBaseApi.FgcColumnDefine newColumnDefine)
        {
            AlterTableColumnSqlBuilder alterTableColumnPreBuilder = new AlterTableColumnSqlBuilder();
            // Returns the ordered drop-unique, rename, modify and add-unique statements from
            // AlterTableColumnSqlBuilder.
            return alterTableColumnPreBuilder.GetMigrateColumnSql(destSchema, tableName, oldColumnDefine, newColumnDefine);
        }

        public IEnumerable<string> GetAddPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            PrimaryKeySqlBuilder sqlBuilder = new PrimaryKeySqlBuilder();
            return sqlBuilder.GetAddPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        /// <summary>
        /// Both primary key methods pass the old and new definitions on and leave the comparison to
        /// PrimaryKeySqlBuilder.
        /// </summary>
        public IEnumerable<string> GetDropPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            PrimaryKeySqlBuilder sqlBuilder = new PrimaryKeySqlBuilder();
            return sqlBuilder.GetDropPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        public IEnumerable<string> GetCreateViewSql(string destSchema, string viewName, string createSql)
        {
            ViewSqlBuilder viewSqlBuilder = new ViewSqlBuilder();
            yield return viewSqlBuilder.GetCreateViewSql(destSchema, viewName, createSql);
        }

        public IEnumerable<string> GetMigrateViewSql(string destSchema, string oldViewName, string newViewName, string createSql)
        {
            ViewSqlBuilder viewSqlBuilder = new ViewSqlBuilder();
            return viewSqlBuilder.GetMigrateViewSql(destSchema, oldViewName, newViewName, createSql);
        }

        public IEnumerable<string> GetCreateStoredProcedureSql(string destSchema, string storedProcedureName, string createDefinition)
        {
            StoredProcedureSqlBuilder sqlBuilder = new StoredProcedureSqlBuilder();
            yield return sqlBuilder.GetCreateProcedureSql(destSchema, storedProcedureName, createDefinition);
        }

        public IEnumerable<string> GetMigrateStoredProcedureSql(string destSchema, string oldStoredProcedureName, string newStoredProcedureName, string createDefinition)
        {
            StoredProcedureSqlBuilder sqlBuilder = new StoredProcedureSqlBuilder();
            return sqlBuilder.GetMigrateProcedureSql(destSchema, oldStoredProcedureName, newStoredProcedureName, createDefinition);
        }
    }
}
