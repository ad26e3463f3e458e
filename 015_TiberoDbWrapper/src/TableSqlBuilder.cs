/*
 * Produces Tibero DDL text for tables and indexes: create, rename and drop table, drop constraint,
 * create index, and a guarded drop index. Table creation has two paths, one from a DataTable with
 * create options and one from FgcColumnDefine lists with a primary key definition. Both build a
 * parenthesized body of column clauses through CreateColumnSqlBuilder, then UNIQUE constraints for
 * non-key unique columns, then one primary key constraint. The DataTable path can first add an
 * auto-increment ID column and an update-help column to the table it works on.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static TiberoDbWrapper.TiberoDButilities;

namespace TiberoDbWrapper
{
    internal class TableSqlBuilder
    {
        const string _concurrenceControlColumnName = "FGC_Rowversion";
        const string _updateHelpColumnName = "FGC_UpdateHelp";
        public static string GetCreateTableSql(string tableSchema, DataTable dataTable, FgcCreateTableOptions options = null)
        {
            // Columns are auto-fitted first with adjustStringColumnToLongText set to 500. Null
            // options are replaced by defaults before AutoFixLength is forced to 20480.
            var autoFitTable = dataTable.GetAutoFitColumnTable(adjustStringColumnToLongText: 500);
            options ??= new FgcCreateTableOptions();

            options.AutoFixLength = 20480;  // 临时修复

            string bodySql = GetCreateTableBodySql(autoFitTable, options);


            string sql = $"CREATE TABLE {Instance.GetWrapperFullName(dataTable.TableName, tableSchema)} {bodySql};";

            return sql;
        }

        public static string GetCreateTableSql(string tableSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            var bodySql = GetCreateTableBodySql(columnDefines, pkDefine);
            var sql = $"CREATE TABLE {Instance.GetWrapperFullName(tableName, tableSchema)} {bodySql};";
            return sql;
        }

        public static string GetRenameTableSql(string tableSchema, string oldTableName, string newTableName)
        {
            string sql = $"ALTER TABLE {Instance.GetWrapperFullName(oldTableName, tableSchema)} RENAME TO {Instance.GetObjectNameWithSeparator(newTableName)};";
            return sql;
        }

        public static string GetDropTableSql(string tableSchema, string tableName)
        {
            string sql = "DROP TABLE " + Instance.GetWrapperFullName(tableName, tableSchema) + ";";
            return sql;
        }

        public static string GetDropConstraintSql(string tableSchema, string tableName, string constraintName)
        {
            return $"ALTER TABLE {Instance.GetWrapperFullName(tableName, tableSchema)} DROP CONSTRAINT {Instance.GetObjectNameWithSeparator(constraintName)};";
        }

        /// <summary>
        /// pkDefine must not be null. A unique column that is also a key gets no separate UNIQUE
        /// clause because the primary key constraint already makes it unique. An empty key list
        /// adds no key clause.
        /// </summary>
        private static string GetCreateTableBodySql(List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            List<object> bodySQL = columnDefines.Select(column => CreateColumnSqlBuilder.CreateColumnSql(column)).ToList();
            foreach (var column in columnDefines)
            {
                if (column.IsUnique && !pkDefine.PrimaryKeys.Any(pk => pk == column.Name))
                {
                    bodySQL.Add(Common.GetUniqueDefineSql(column.Name));
                }
            }
            if (pkDefine.PrimaryKeys.Any())
            {
                bodySQL.Add(Common.GetPrimaryKeyDefineSql(pkDefine.PrimaryKeys));
            }
            return "(" + string.Join(",", bodySQL) + ")";
        }

        private static string GetCreateTableBodySql(DataTable dataTable, FgcCreateTableOptions options)
        {
            var bodySQL = CreateColumns(dataTable, options);
            if (dataTable.PrimaryKey.Length > 0)
            {
                bodySQL.Add(Common.GetPrimaryKeyDefineSql(dataTable.PrimaryKey.Select(pk => pk.ColumnName)));
            }

            return "(" + string.Join(",", bodySQL) + ")";
        }

        private static List<string> CreateColumns(DataTable dataTable, FgcCreateTableOptions options)
        {
            List<string> columns = new List<string>();
            HashSet<string> existColumnNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn column in dataTable.Columns)
            {
                existColumnNames.Add(column.ColumnName);
            }

            // When a column named ID already exists, compared ignoring case, GetDefaultName picks
            // another name from the set of existing names. The new column goes to position 0 and
            // replaces any earlier primary key, so it becomes the table's only key column.
            if (options.AutoCreateID)
            {
                string ID = "ID";
                if (existColumnNames.Contains(ID))
                {
                    ID = ID.GetDefaultName(existColumnNames);
                }

                DataColumn ID_DataColumn = new DataColumn
                {
                    ColumnName = ID,
                    AutoIncrement = true,
                    AutoIncrementSeed = 1,
                    AutoIncrementStep = 1,
                    AllowDBNull = false,
                    DataType = typeof(int),
                };
                ID_DataColumn.SetUnique(true);
                dataTable.Columns.Insert(0, ID_DataColumn);
                dataTable.PrimaryKey = new[] { ID_DataColumn };
            }
            //添加记录更新帮助字段
            if (options.AutoCreateUpdateHelpColumn && !dataTable.Columns.Contains(_updateHelpColumnName))
            {
                DataColumn _UpdateCellColumn = new DataColumn
                {
                    ColumnName = _updateHelpColumnName,
                    AutoIncrement = false,
                    AllowDBNull = true,
                    DataType = typeof(String),
                    MaxLength = 40,
                };
                dataTable.Columns.Add(_UpdateCellColumn);
            }

            // Column clauses are built only after both helper columns are added, so those columns
            // appear in the output. Unique constraints follow all column clauses, and key columns
            // are skipped there because the key clause covers them.
            foreach (System.Data.DataColumn column in dataTable.Columns)
            {
                columns.Add(CreateColumnSqlBuilder.CreateColumnSql(column, options));
            }

            foreach (System.Data.DataColumn column in dataTable.Columns)
            {
                if (column.GetUnique() && !dataTable.PrimaryKey.Any(a => a.ColumnName == column.ColumnName))
                {
                    columns.Add(Common.GetUniqueDefineSql(column.ColumnName));
                }
            }

            return columns;
        }

        public static string GetCreateNonclusteredIndexesSql(string tableSchema, string tableName, string indexName, List<string> columnNames, bool isUnique)
        {
            System.Text.StringBuilder colsql = new System.Text.StringBuilder();
            // Every column is sorted ascending and the trailing comma is trimmed, so two columns
            // give A ASC,B ASC with names quoted by GetObjectNameWithSeparator. The index name is
            // qualified with the table's schema.
            columnNames.ForEach(columnName => colsql.Append($"{Instance.GetObjectNameWithSeparator(columnName)} ASC,"));
            return $"CREATE  {(isUnique ? "UNIQUE" : "")} INDEX {Instance.GetWrapperFullName(indexName, tableSchema)} ON {Instance.GetWrapperFullName(tableName, tableSchema)} ({colsql.ToString().TrimEnd(',')});";
        }

        public static string GetDropIndexSql(string tableSchema, string tableName, string indexName)
        {
            // The names go into string literals, so each single quote is doubled. The PL/SQL block
            // first counts matching indexes and runs DROP INDEX only when one exists, so dropping
            // a missing index does nothing instead of raising an error.
            string schemaLiteral = tableSchema?.Replace("'", "''");
            string tableLiteral = tableName?.Replace("'", "''");
            string indexLiteral = indexName?.Replace("'", "''");
            return @$"DECLARE
                      index_count NUMBER;
                    BEGIN
                      SELECT COUNT(*) INTO index_count FROM user_indexes 
                      WHERE table_owner ='{schemaLiteral}' and table_name = '{tableLiteral}' AND index_name = '{indexLiteral}';
                      IF index_count > 0 THEN
                        EXECUTE IMMEDIATE 'DROP INDEX ""{indexLiteral}""';
                      ELSE
                        NULL;
                      END IF;
                    END;";
        }
    }
}
