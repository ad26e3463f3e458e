/*
 * Static helpers build PostgreSQL DDL strings for creating, renaming and dropping tables, dropping
 * constraints, and creating and dropping indexes. Identifiers are quoted and schema-qualified
 * through NpgsqlDButilities. Tables can be created in two ways. The DataTable path auto-fits
 * column lengths and may add an ID column and an update-help column before emitting definitions.
 * The other path takes explicit column definitions and a primary key definition. Both emit a body
 * of column definitions, then unique constraints, then an optional comma-led primary key clause
 * inside one pair of parentheses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;

namespace PostgreSql
{
    internal class TableSqlBuilder
    {
        private const string _concurrenceControlColumnName = "FGC_Rowversion";


        /// <summary>
        /// Name of the nullable string column, MaxLength 40, that CreateColumns appends when
        /// AutoCreateUpdateHelpColumn is set.
        /// </summary>
        private const string _updateHelpColumnName = "FGC_UpdateHelp";

        public static string GetCreateTableSql(string tableSchema, DataTable dataTable,FgcCreateTableOptions options = null)
        {
            // Columns come from the table that GetAutoFitColumnTable returns, while the table name
            // still comes from dataTable.
            DataTable autoFitTable = DbCommonHelper.GetAutoFitColumnTable(dataTable, 500);
            if (options==null)
            {
                // Null options fall back to defaults, so CreateColumns can read its flags without
                // null checks.
                options = new FgcCreateTableOptions();
            }
            // This assignment changes the caller's options object whenever one is passed in.
            options.AutoFixLength = 20480;
            string tableBody = CreateTableBodySql(autoFitTable, options);
            return "CREATE TABLE " + NpgsqlDButilities.Instance.GetWrapperFullName(dataTable.TableName, tableSchema) +
                   " " + tableBody;
        }

        public static string GetCreateTableSql(string tableSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            string tableBody = GetTableBodySql(columnDefines, pkDefine);
            return "CREATE TABLE " + NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema) + " " +  tableBody;
        }

        public static string GetRenameTableSql(string tableSchema, string oldTableName, string newTableName)
        {
            // RENAME TO takes a bare name, and the renamed table stays in its current schema, so
            // only the new name is quoted.
            return "ALTER TABLE " + NpgsqlDButilities.Instance.GetWrapperFullName(oldTableName, tableSchema) + 
                " RENAME TO " + NpgsqlDButilities.Instance.GetObjectNameWithSeparator(newTableName);
        }

        public static string GetDropTableSql(string tableSchema, string tableName)
        {
            // IF EXISTS makes dropping a missing table succeed without an error.
            return "DROP TABLE IF EXISTS " + NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema);
        }

        public static string GetDropConstraintSql(string tableSchema, string tableName, string constraintName)
        {
            return $"ALTER TABLE {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP CONSTRAINT {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(constraintName)};";
        }
        private static string CreateTableBodySql(DataTable dataTable, FgcCreateTableOptions options)
        {
            // The {1} slot is either empty or starts with ", ", so a table without a primary key
            // has no dangling comma.
            string tableBody = "( {0} {1} )";
            string columnSql = CreateColumns(dataTable, options);
            string pkSql = "";
            if (dataTable.PrimaryKey.Any())
            {
                pkSql = ", " + CreateMultiPrimaryKeySql(dataTable.PrimaryKey.Select(p => p.ColumnName).ToList());
            }
            return string.Format(tableBody, columnSql, pkSql);
        }

        private static string GetTableBodySql(List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            var columnSqlBuilder = new CreateColumnSqlBuilder();
            // Column definitions come first, and unique constraints follow. Union also collapses
            // any identical strings into one.
            List<string> sameAsSingleColumnDefines = columnDefines.Select(columnDefine => columnSqlBuilder.CreateColumnSql(columnDefine)).ToList();
            var uniqueConstraintDefines = columnDefines.Where(c => c.IsUnique).Select(c => Common.GetUniqueConstraint(c.Name));
            string columnSql = string.Join(",", sameAsSingleColumnDefines.Union(uniqueConstraintDefines));
            string pkSql = "";
            // pkDefine and its PrimaryKeys list must be non-null, or this line throws.
            if (pkDefine.PrimaryKeys.Any())
            {
                pkSql = ", " + CreateMultiPrimaryKeySql(pkDefine.PrimaryKeys);
            }
            string tableBody = $"( {columnSql} {pkSql} )";
            return tableBody;
        }

        private static string CreateMultiPrimaryKeySql(List<string> primaryKeys)
        {
            PrimaryKeySqlBuilder sqlBuilder = new PrimaryKeySqlBuilder();
            return sqlBuilder.GetMultiPrimaryKeyDefineSql(primaryKeys);
        }

        private static string CreateColumns(DataTable dataTable, FgcCreateTableOptions options)
        {
            List<string> columnDefineList = new List<string>();
            // Case-insensitive, so an existing "id" column also counts as taking the name "ID".
            HashSet<string> columnNameHash = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                columnNameHash.Add(dataColumn.ColumnName);
            }

            if (options.AutoCreateID)
            {
                string newIdColumnName = "ID";
                if (columnNameHash.Contains(newIdColumnName))
                {
                    // DbCommonHelper.GetDefaultName receives the taken names so the new ID column
                    // does not collide with an existing one.
                    newIdColumnName = DbCommonHelper.GetDefaultName(newIdColumnName, columnNameHash);
                }
                DataColumn idColumn = new DataColumn()
                {
                    ColumnName = newIdColumnName,
                    AutoIncrement = true,
                    AutoIncrementSeed = 1,
                    AutoIncrementStep = 1,
                    AllowDBNull = false,
                    DataType = typeof(int),
                };
                // The unique mark is picked up by the GetUnique loop below, so the ID column also
                // gets a unique constraint.
                idColumn.SetUnique(true);

                // Inserting at index 0 makes ID the first column in the generated definition.
                dataTable.Columns.Insert(0, idColumn);
                // This replaces any primary key dataTable already had with the ID column alone.
                dataTable.PrimaryKey = new DataColumn[] { idColumn };
            }

            if (options.AutoCreateUpdateHelpColumn && !dataTable.Columns.Contains(_updateHelpColumnName))
            {
                var updateHelpColumn = new DataColumn()
                {
                    ColumnName = _updateHelpColumnName,
                    AutoIncrement = false,
                    AllowDBNull = true,
                    DataType = typeof(string),
                    MaxLength = 40
                };
                dataTable.Columns.Add(updateHelpColumn);
            }

            // The extra columns are added first, so they are defined in this pass as well.
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                columnDefineList.Add(new CreateColumnSqlBuilder().CreateColumnSql(dataColumn,options));
            }

            // A second pass places every unique constraint after all the column definitions.
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                if (dataColumn.GetUnique())
                {
                    columnDefineList.Add(Common.GetUniqueConstraint(dataColumn.ColumnName));
                }
            }

            return string.Join(",", columnDefineList);
        }

        public static string GetCreateNonclusteredIndexesSql(string tableSchema, string tableName, string indexName,
            List<string> columnNames, bool isUnique)
        {
            StringBuilder colsql = new StringBuilder();
            // Example: ["a","b"] builds the quoted a and b, each followed by a comma. The trailing
            // comma is trimmed below.
            columnNames.ForEach(columnName =>
            {
                colsql.Append($"{NpgsqlDButilities.Instance.GetObjectNameWithSeparator(columnName)},");
            }
            );
            // When isUnique is false, the empty insert leaves only extra spaces, which SQL
            // ignores.
            return $"CREATE  {(isUnique ? "UNIQUE" : "")} INDEX {NpgsqlDButilities.Instance.GetObjectNameWithSeparator(indexName)} ON {NpgsqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ({ colsql.ToString().TrimEnd(',')});";
        }

        public static string GetDropIndexSql(string tableSchema, string tableName, string indexName)
        {
            // A PostgreSQL index lives in a schema, not under a table name, so the index is
            // qualified with tableSchema alone.
            return
                $"DROP INDEX IF EXISTS {NpgsqlDButilities.Instance.GetWrapperFullName(indexName, tableSchema)};";
        }
    }
}
