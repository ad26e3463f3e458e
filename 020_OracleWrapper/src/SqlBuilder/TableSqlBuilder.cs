/*
 * Generates Oracle DDL for tables and indexes. One CREATE TABLE path starts from a DataTable: it
 * can add an ID primary key column and an FGC_UpdateHelp column, then writes column definitions
 * followed by unique and primary key constraints. The other path starts from explicit column
 * definitions. The rename, drop and index helpers produce single statements, and the index drop is
 * a PL/SQL block that runs only if the index exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;
using ForguncyCoreUtilities;
using System.Text;

namespace OracleWrapper.SqlBuilder
{
    internal class TableSqlBuilder
    {
        /// <summary>
        /// Not read by any method here.
        /// </summary>
        private const string _concurrenceControlColumnName = "FGC_Rowversion";
        private const string _updateHelpColumnName = "FGC_UpdateHelp";

        // 原始类型SQL生成语句
        public static string GetCreateTableSql(string tableSchema, DataTable dataTable, FgcCreateTableOptions options)
        {
            // The column clauses are built from the table this call returns, so the ID and help
            // columns are added to that table.
            var originTable = dataTable.GetAutoFitColumnTable(500);
            if (options == null)
            {
                options = new FgcCreateTableOptions();
            }
            // Overwrites any AutoFixLength the caller set and mutates the options object the
            // caller passed in.
            options.AutoFixLength = 4000;
            var tableBody = CreateTableBodySql(originTable, options);
            return $"CREATE TABLE {OracleDBUtilities.Instance.GetWrapperFullName(dataTable.TableName, tableSchema)} {tableBody}";
        }


        // 新类型SQL生成方法
        public static string GetCreateTableSql(string tableSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine, string quote = null)
        {
            var tableBody = GetTableBodySql(tableName, columnDefines, pkDefine, quote);
            return $"CREATE TABLE {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} {tableBody}";
        }

        // 表类DML语句创建部分
        private static string GetTableBodySql(string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine, string quote = null)
        {
            var createColumnSqlBuilder = new CreateColumnSqlBuilder();
            var columnSql = columnDefines.Select(columnDefine =>
                                createColumnSqlBuilder.CreateColumnSql(columnDefine, quote));
            // Unique clauses are skipped for primary key columns, since the key already enforces
            // uniqueness. Union appends them after the column clauses, producing each distinct
            // string once.
            var uqSql = columnDefines.Where(c => c.IsUnique && !pkDefine.PrimaryKeys.Any(pk => pk == c.Name))
                            .Select(c => Common.GetUniqueConstraint(tableName, c.Name));
            var innerSql = string.Join(",", columnSql.Union(uqSql));

            var pkSql = "";
            if (pkDefine.PrimaryKeys.Any())
            {
                pkSql = ", " + CreateMultiPrimaryKeySql(pkDefine.PrimaryKeys);
            }

            // For example, columns A and B with key A give ( A-clause,B-clause , PRIMARY KEY(A) ).
            var resultSql = $"( {innerSql} {pkSql} )";
            return resultSql;
        }

        // 默认类型表DML语句创建部分
        private static string CreateTableBodySql(DataTable dataTable, FgcCreateTableOptions options)
        {
            // The primary key clause carries its own leading comma, so a table without a key gets
            // no dangling separator.
            var format = "( {0} {1} )";
            var columnSql = CreateColumns(dataTable, options);
            string pkSql = "";

            if (dataTable.PrimaryKey.Any())
            {
                pkSql = "," + CreateMultiPrimaryKeySql(dataTable.PrimaryKey.Select(pk => pk.ColumnName).ToList());
            }
            return string.Format(format, columnSql, pkSql);
        }

        private static string CreateMultiPrimaryKeySql(List<string> pkList)
        {
            return new PrimaryKeySqlBuilder().GetMultiPrimaryKeyDefineSql(pkList);
        }


        private static string CreateColumns(DataTable dataTable, FgcCreateTableOptions options)
        {
            var definesIncludeConstraint = new List<string>();
            // Collects the names before any columns are added, so the ID name check sees only the
            // caller's columns, ignoring case.
            var colNameSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn item in dataTable.Columns)
            {
                colNameSet.Add(item.ColumnName);
            }
            // 创建ID列
            if (options.AutoCreateID)
            {
                // If an ID column already exists, GetDefaultName supplies another name. The new
                // string column goes first and replaces any existing primary key with itself
                // alone.
                var autoIdName = "ID";
                if (colNameSet.Contains(autoIdName))
                {
                    autoIdName = autoIdName.GetDefaultName(colNameSet);
                }
                var colID = new DataColumn()
                {
                    ColumnName = autoIdName,
                    AutoIncrement = false,
                    DataType = typeof(string)
                };
                colID.SetUnique(true);
                dataTable.Columns.Insert(0, colID);
                dataTable.PrimaryKey = new DataColumn[] { colID };
            }

            // The help column is added only when missing and is nullable text of at most 40
            // characters, placed after every other column.
            if (options.AutoCreateUpdateHelpColumn && !dataTable.Columns.Contains(_updateHelpColumnName))
            {
                var helpCol = new DataColumn()
                {
                    ColumnName = _updateHelpColumnName,
                    AutoIncrement = false,
                    AllowDBNull = true,
                    DataType = typeof(string),
                    MaxLength = 40
                };
                dataTable.Columns.Add(helpCol);
            }


            // All column clauses come before any constraint clause, as CREATE TABLE needs the
            // constraints listed after the columns.
            foreach (DataColumn item in dataTable.Columns)
            {
                definesIncludeConstraint.Add(new CreateColumnSqlBuilder().CreateColumnSql(item, options));
            }

            // Columns in the primary key get no separate unique clause. Both the DataColumn.Unique
            // flag and the extension marker set on the ID column count as unique.
            foreach (DataColumn column in dataTable.Columns)
            {
                if (dataTable.PrimaryKey.Any(a => a.ColumnName == column.ColumnName))
                {
                    continue;
                }
                if (column.Unique || column.GetUnique())
                {
                    definesIncludeConstraint.Add(Common.GetUniqueConstraint(dataTable.TableName, column.ColumnName));
                }
            }

            return string.Join(",", definesIncludeConstraint);

        }

        public static string GetDropTableSql(string tableSchema, string tableName)
        {
            return $"DROP TABLE {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)}";
        }

        public static string GetRenameTableSql(string tableSchema, string oldName, string newName)
        {
            // Identical names give an empty string rather than a statement; the comparison is
            // case-sensitive.
            if(oldName != newName)
                return $"ALTER TABLE {OracleDBUtilities.Instance.GetWrapperFullName(oldName, tableSchema)} RENAME TO {OracleDBUtilities.Instance.GetObjectNameWithSeparator(newName)}";
            else
                return "";
        }

        //CREATE [UNIQUE] INDEX [名称] ON TB_NAME([COL1],[COL2]...);;
        public static string GetCreateNonclusteredIndexesSql(string tableSchema, string tableName, string indexName, List<string> columnNames, bool isUnique = false, bool needSemicolon = true)
        {
            // Each column gets a trailing comma that TrimEnd removes. The index name is
            // schema-qualified, and needSemicolon appends ';' for scripts that run several
            // statements.
            StringBuilder colsql = new StringBuilder();
            columnNames.ForEach((columnName) =>
            { colsql.Append($"{OracleDBUtilities.Instance.GetObjectNameWithSeparator(columnName)},"); });
            return $"CREATE  {(isUnique ? "UNIQUE" : "")} INDEX {OracleDBUtilities.Instance.GetWrapperFullName(indexName, tableSchema)} ON {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} ({colsql.ToString().TrimEnd(',')}){(needSemicolon ? ";" : "")}";
        }
        public static string GetDropIndexSql(string tableSchema, string tableName, string indexName)
        {
            // Doubles single quotes so each value fits inside the string literals of the block
            // below.
            tableSchema = tableSchema?.Replace("'", "''");
            tableName = tableName?.Replace("'", "''");
            indexName = indexName?.Replace("'", "''");
            // Counts the matching user_indexes rows first, so the block does nothing when the
            // index is absent instead of failing. The drop runs through EXECUTE IMMEDIATE with the
            // name in double quotes.
            return $@"DECLARE
                      index_count NUMBER;
                    BEGIN
                      SELECT COUNT(*) INTO index_count FROM user_indexes 
                      WHERE table_owner ='{tableSchema}' and table_name = '{tableName}' AND index_name = '{indexName}';
                      IF index_count > 0 THEN
                        EXECUTE IMMEDIATE 'DROP INDEX ""{indexName}""';
                      ELSE
                        NULL;
                      END IF;
                    END;";
        }
    }
}
