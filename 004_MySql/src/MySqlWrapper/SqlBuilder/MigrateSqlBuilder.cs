/*
 * Produces MySQL migration statements for tables, columns, primary keys, views and stored
 * procedures by handing each request to a matching builder and returning the statements as a
 * sequence. Methods written with yield build nothing until the sequence is enumerated; the others
 * return the builder's sequence directly. destSchema reaches a builder only when an FGC_UpdateHelp
 * index is created, and every other statement uses bare object names.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using MySql;

namespace MySqlWrapper.SqlBuilder
{
    public class MigrateSqlBuilder : IMigrateSqlBuilderBase
    {
        /// <summary>
        /// The table comes first, then the index on FGC_UpdateHelp when any column has that name
        /// (ignoring case), because the index needs the table to exist.
        /// </summary>
        public IEnumerable<string> GetCreateTableSql(string destSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            yield return TableSqlBuilder.GetCreateTableSql(tableName, columnDefines, pkDefine);
            if (columnDefines.Any(columnDefine => StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0))
            {
                yield return TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string>() { "FGC_UpdateHelp" }, false);
            }
        }

        public IEnumerable<string> GetRenameTableSql(string destSchema, string oldTableName, string newTableName)
        {
            yield return TableSqlBuilder.GetRenameTableSql(oldTableName, newTableName);
        }
        /// <summary>
        /// The same pattern for one column: the add-column statement comes before its
        /// FGC_UpdateHelp index, which is added only when this column has that name.
        /// </summary>
        public IEnumerable<string> GetCreateColumnSql(string destSchema, string tableName, FgcColumnDefine columnDefine)
        {
            AlterTableColumnSqlBuilder addTableColumnSql = new AlterTableColumnSqlBuilder();
            yield return addTableColumnSql.GetAddColumnSql(tableName, columnDefine);
            if (StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0)
            {
                yield return TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string>() { "FGC_UpdateHelp" }, false);
            }
        }
        /// <summary>
        /// Both old and new definitions go to AlterTableColumnSqlBuilder, whose statements are
        /// returned as is; the schema is not passed on.
        /// </summary>
        public IEnumerable<string> GetMigrateColumnSql(string destSchema, string tableName, FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine)
        {
            AlterTableColumnSqlBuilder addTableColumnSql = new AlterTableColumnSqlBuilder();
            return addTableColumnSql.GetMigrateColumnSql(tableName, oldColumnDefine, newColumnDefine);
        }

        /// <summary>
        /// Adding and dropping primary keys are separate calls, and each builder call gets both the
        /// old and the new key.
        /// </summary>
        public IEnumerable<string> GetAddPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            PrimaryKeySqlBuilder primaryKeySql = new PrimaryKeySqlBuilder();
            return primaryKeySql.GetAddPrimaryKeysSql(tableName, oldPrimaryKey, newPrimaryKey);
        }

        public IEnumerable<string> GetDropPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            PrimaryKeySqlBuilder primaryKeySql = new PrimaryKeySqlBuilder();
            return primaryKeySql.GetDropPrimaryKeysSql(tableName, oldPrimaryKey, newPrimaryKey);
        }
        /// <summary>
        /// Yields one statement for the view; destSchema is not used.
        /// </summary>
        public IEnumerable<string> GetCreateViewSql(string destSchema, string viewName, string createSql)
        {
            ViewSqlBuilder viewSql = new ViewSqlBuilder();
            yield return viewSql.GetCreateViewSql(viewName, createSql);
        }

        /// <summary>
        /// The returned sequence comes from ViewSqlBuilder.GetMigrateViewSql as is.
        /// </summary>
        public IEnumerable<string> GetMigrateViewSql(string destSchema, string oldViewName, string newViewName,
            string createSql)
        {
            ViewSqlBuilder viewSql = new ViewSqlBuilder();
            return viewSql.GetMigrateViewSql(oldViewName, newViewName, createSql);
        }
        public IEnumerable<string> GetCreateStoredProcedureSql(string destSchema, string storedProcedureName, string createDefinition)
        {
            StoredProcedureSqlBuilder storedProcedureSql = new StoredProcedureSqlBuilder();
            yield return storedProcedureSql.GetCreateProcedureSql(storedProcedureName, createDefinition);
        }

        /// <summary>
        /// Stored procedures follow the view pattern: create yields one statement, and migrate
        /// returns the builder's sequence.
        /// </summary>
        public IEnumerable<string> GetMigrateStoredProcedureSql(string destSchema, string oldStoredProcedureName, string newStoredProcedureName,
            string createDefinition)
        {
            StoredProcedureSqlBuilder storedProcedureSql = new StoredProcedureSqlBuilder();
            return storedProcedureSql.GetMigrateProcedureSql(oldStoredProcedureName, newStoredProcedureName, createDefinition);
        }
    }
}
