/*
 * Adapts the migration interface to this database by sending each request to the matching static
 * SQL builder. Each method returns its statements as a sequence for the caller to run in order.
 * Methods built with yield are lazy, so no SQL text is produced until the sequence is enumerated.
 * Table and column creation add a second statement, an index on FGC_UpdateHelp, whenever that
 * column name appears in any letter case.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;

namespace HanaDbWrapper
{
    // 这个接口必须要实现，因为迁移模版不会对表名，列名加分隔符，是由具体的数据库实现来做的，
    // 所以尽量不要把 SQL 构造放在公共部分
    public class MigrateSqlBuilder : IMigrateSqlBuilderBase
    {               
        public IEnumerable<string> GetCreateTableSql(string destSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            yield return TableSqlBuilder.GetCreateTableSql(destSchema, tableName, columnDefines, pkDefine);

            // The index statement follows the CREATE TABLE because the table must exist first. A
            // column named fgc_updatehelp also matches, since the comparison ignores case.
            if (columnDefines.Any(columnDefine => StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0))
            {
                yield return TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string> { "FGC_UpdateHelp" }, false);
            }
        }

        public IEnumerable<string> GetRenameTableSql(string destSchema, string oldTableName, string newTableName)
        {
            yield return TableSqlBuilder.GetRenameTableSql(destSchema, oldTableName, newTableName);
        }

        public IEnumerable<string> GetCreateColumnSql(string destSchema, string tableName, FgcColumnDefine columnDefine)
        {
            yield return AlterTableColumnSqlBuilder.GetAddColumnSql(destSchema, tableName, columnDefine);

            // Same rule as for new tables: adding the FGC_UpdateHelp column, matched without
            // regard to case, is followed by creating its non-unique index under the shared index
            // name.
            if (StringComparer.InvariantCultureIgnoreCase.Compare(columnDefine.Name, "FGC_UpdateHelp") == 0)
            {
                yield return TableSqlBuilder.GetCreateNonclusteredIndexesSql(destSchema, tableName, FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<string> { "FGC_UpdateHelp" }, false);
            }
        }

        public IEnumerable<string> GetMigrateColumnSql(string destSchema, string tableName, FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine)
        {
            // These pass-through methods return the builder's sequence directly, so an empty or
            // multi-statement result is handed on unchanged.
            return AlterTableColumnSqlBuilder.GetMigrateColumnSql(destSchema, tableName, oldColumnDefine, newColumnDefine);
        }

        public IEnumerable<string> GetAddPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            return PrimaryKeySqlBuilder.GetAddPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        public IEnumerable<string> GetDropPrimaryKeysSql(string destSchema, string tableName, FgcPrimaryKeyDefine oldPrimaryKey, FgcPrimaryKeyDefine newPrimaryKey)
        {
            return PrimaryKeySqlBuilder.GetDropPrimaryKeysSql(destSchema, tableName, oldPrimaryKey, newPrimaryKey);
        }

        public IEnumerable<string> GetCreateViewSql(string destSchema, string viewName, string createSql)
        {
            yield return ViewSqlBuilder.GetCreateViewSql(destSchema, viewName, createSql);
        }

        public IEnumerable<string> GetMigrateViewSql(string destSchema, string oldViewName, string newViewName, string createSql)
        {
            // Both view and stored procedure migration create the new object before any drop of
            // the old one, because the builders' sequences are ordered that way.
            return ViewSqlBuilder.GetMigrateViewSql(destSchema, oldViewName, newViewName, createSql);
        }

        public IEnumerable<string> GetCreateStoredProcedureSql(string destSchema, string storedProcedureName, string createDefinition)
        {
            yield return StoredProcedureSqlBuilder.GetCreateProcedureSql(destSchema, storedProcedureName, createDefinition);
        }

        public IEnumerable<string> GetMigrateStoredProcedureSql(string destSchema, string oldStoredProcedureName, string newStoredProcedureName, string createDefinition)
        {
            return StoredProcedureSqlBuilder.GetMigrateProcedureSql(destSchema, oldStoredProcedureName, newStoredProcedureName, createDefinition);
        }
    }
}
