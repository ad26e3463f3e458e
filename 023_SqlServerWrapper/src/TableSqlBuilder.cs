/*
 * Generates SQL Server DDL for tables, constraints and indexes as static helpers. A table can be
 * created from a DataTable, where CreateColumns also adds optional ID, row-version and
 * update-helper columns to the table and may make the ID the primary key. It can also be created
 * from column and key definitions. Both paths build the key clause with PrimaryKeySqlBuilder and
 * quote names through SqlServerDButilities.Instance, while drop and rename statements double
 * single quotes in names placed inside N'' literals.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using SqlServerWrapper.SqlBuilder;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace SqlServerWrapper
{
    class TableSqlBuilder
    {
        private const string _concurrenceControlColumnName = "FGC_Rowversion";//logical column 
        private const string _updateHelpColumnName = "FGC_UpdateHelp"; //logical column 

        public static string GetCreateTableSql(string tableSchema, DataTable dataTable, FgcCreateTableOptions options = null)
        {
            //conver auto increment column and set pks
            var autoFitDataTable = dataTable.GetAutoFitColumnTable(500);
            // The options object passed in is changed here, since AutoFixLength is set on it.
            options ??= new FgcCreateTableOptions();
            options.AutoFixLength = 4000;//把字符串类型的长度限制到最大长度为4000
            // The auto-fit table is the one CreateColumns extends and the one the primary key is
            // later read from.
            var tableBodySql = CreateTableBodySql(autoFitDataTable, options);
            var sql = $"CREATE TABLE {SqlServerDButilities.Instance.GetWrapperFullName(dataTable.TableName, tableSchema)} {tableBodySql};";
            return sql;
        }

        /// <summary>
        /// （列定义， 主键定义）
        /// </summary>
        /// <returns></returns>
        private static string CreateTableBodySql(DataTable dataTable, FgcCreateTableOptions options)
        {
            const string tableTemplate = @"( {0} {1} )";
            // Columns must be built before the primary key is read, because CreateColumns may set
            // the auto ID column as the table's key.
            var columnSql = CreateColumns(dataTable, options);
            var pkSql = "";
            if (dataTable.PrimaryKey.Any())
            {
                pkSql = ", " + CreateMultiPrimaryKeySql(dataTable.PrimaryKey.Select(pk => pk.ColumnName).ToList());
            }
            return string.Format(tableTemplate, columnSql, pkSql);
        }

        private static string CreateMultiPrimaryKeySql(List<string> pkList)
        {
            return new PrimaryKeySqlBuilder().GetMultiPrimaryKeyDefineSql(pkList);
        }

        /// <summary>
        /// 创建列定义
        /// </summary>
        private static string CreateColumns(DataTable dataTable, FgcCreateTableOptions options)
        {
            List<string> columnDefineList = new List<string>();
            // The set is case-insensitive, so an existing "id" column also forces a different name
            // for the generated ID.
            HashSet<string> columnNameSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn column in dataTable.Columns)
            {
                columnDefineList.Add(new CreateColumnSqlBuilder().CreateColumnSql(column, options));
                columnNameSet.Add(column.ColumnName);
            }

            //在这里再处理主键
            if (options.AutoCreateID)
            {
                string idName = "ID";
                if (columnNameSet.Contains(idName))
                {
                    // GetDefaultName picks a replacement that is checked against the existing
                    // column names.
                    idName = idName.GetDefaultName(columnNameSet);
                }
                var idColumn = new DataColumn()
                {
                    ColumnName = idName,
                    AutoIncrement = true,
                    AutoIncrementSeed = 1,
                    AutoIncrementStep = 1,
                    AllowDBNull = false,
                    DataType = typeof(int),
                };
                idColumn.SetUnique(true);//sql server 的唯一键只能是null或者非null，且只能有一个null
                // The ID goes first both in the table and in the definition list, so the two stay
                // in the same order.
                dataTable.Columns.Insert(0, idColumn);
                //设置当前主键
                dataTable.PrimaryKey = new DataColumn[] { idColumn };
                columnDefineList.Insert(0, new CreateColumnSqlBuilder().CreateColumnSql(idColumn));
            }

            //并发控制列
            if (options.AutoCreateConcurrenceControlColumn)
            {
                var column = new DataColumn()
                {
                    ColumnName = _concurrenceControlColumnName,
                    AutoIncrement = false,
                    AllowDBNull = true,
                    DataType = typeof(byte[]),
                };
                dataTable.Columns.Add(column);
                columnDefineList.Add(new CreateColumnSqlBuilder().CreateColumnSql(column));
            }

            // The update-helper column is added only when the table lacks a column of that name.
            if (options.AutoCreateUpdateHelpColumn && !dataTable.Columns.Contains(_updateHelpColumnName))
            {
                var column = new DataColumn()
                {
                    ColumnName = _updateHelpColumnName,
                    AutoIncrement = false,
                    AllowDBNull = true,
                    DataType = typeof(string),
                    MaxLength = 40
                };
                dataTable.Columns.Add(column);
                columnDefineList.Add(new CreateColumnSqlBuilder().CreateColumnSql(column));
            }

            // Column definitions are joined with commas and no spaces.
            return string.Join(",", columnDefineList);
        }

        /// <summary>
        /// （表名， 列定义列表， 主键列定义）
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="columnDefines"></param>
        /// <param name="pkDefine"></param>
        /// <returns></returns>
        public static string GetCreateTableSql(string tableSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            var tableBodySql = CreateTableBodySql(columnDefines, pkDefine);
            var sql = $"CREATE TABLE {SqlServerDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} {tableBodySql};";
            return sql;
        }

        /// <summary>
        /// （表定义列表， 主键）
        /// </summary>
        /// <param name="columnDefines"></param>
        /// <returns></returns>
        private static string CreateTableBodySql(List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            var builder = new CreateColumnSqlBuilder();
            // Every definition is rendered by one shared CreateColumnSqlBuilder and joined with ",
            // "; the key clause follows only when key columns exist.
            string tableMiddleBody = string.Join(", ", columnDefines.Select(columnDefine => builder.CreateColumnSql(columnDefine)));
            var pkSql = "";//主键约束
            if (pkDefine.PrimaryKeys.Any())
            {
                pkSql = ", " + CreateMultiPrimaryKeySql(pkDefine.PrimaryKeys);
            }
            return $"( {tableMiddleBody} {pkSql} )";
        }


        public static string GetDropTableSql(string tableSchema, string tableName)
        {
            var tableFullName = SqlServerDButilities.Instance.GetWrapperFullName(tableName, tableSchema);
            // The existence check uses OBJECT_ID on the bracketed name with type U, limiting it to
            // user tables, so a missing table produces no error.
            var sql = $"IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'{tableFullName.Replace("'", "''")}') AND type in (N'U')) DROP TABLE {tableFullName};";
            return sql;
        }

        public static string GetRenameTableSql(string tableSchema, string oldName, string newName)
        {
            if (oldName != newName)
            {
                // Only the old name is schema-qualified and bracketed, while the new name is
                // passed bare; for schema dbo, renaming A to B gives EXEC sp_rename N'[dbo].[A]',
                // N'B';. Matching names yield an empty string.
                return $"EXEC sp_rename N'{SqlServerDButilities.Instance.GetWrapperFullName(oldName, tableSchema).Replace("'", "''")}', N'{newName?.Replace("'", "''")}';";
            }
            return "";
        }

        /// <summary>
        /// drop 约束(需要传入约束的名称)
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="constraintName"></param>
        /// <returns></returns>
        public static string GetDropConstraintSql(string tableSchema, string tableName, string constraintName)
        {
            // The constraint name is bracketed without a schema.
            return $"ALTER TABLE {SqlServerDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP CONSTRAINT {SqlServerDButilities.Instance.GetWrapperFullName(constraintName)};";
        }

        /// <summary>
        /// 创建非聚集索引
        /// </summary>
        /// <returns></returns>
        public static string GetCreateNonclusteredIndexesSql(string tableSchema, string tableName, string indexName, List<string> columnNames, bool isUnique = false)
        {
            //解析columnNames 转化为sql
            StringBuilder colsql = new StringBuilder();
            columnNames.ForEach(columnName =>
            {
                // Each column is bracketed with a trailing comma, which TrimEnd removes after the
                // last one; ["X","Y"] gives ([X],[Y]).
                colsql.Append($"{SqlServerDButilities.Instance.GetWrapperFullName(columnName)},");
            });
            return $"CREATE {(isUnique ? "UNIQUE" : "")} NONCLUSTERED INDEX {SqlServerDButilities.Instance.GetWrapperFullName(indexName)} ON {SqlServerDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ({(colsql.ToString().TrimEnd(','))});";
        }

        /// <summary>
        /// 删除Index
        /// </summary>
        /// <returns></returns>
        public static string GetDropIndexSql(string tableSchema, string tableName, string indexName)
        {
            // The table name goes in the schema slot of GetWrapperFullName, giving
            // [table].[index], the table-qualified form DROP INDEX uses here; the existence check
            // looks the index up in sysindexes by name alone.
            return $"IF EXISTS (SELECT name FROM sysindexes WHERE name = '{indexName?.Replace("'", "''")}') DROP INDEX {SqlServerDButilities.Instance.GetWrapperFullName(indexName, tableName)};";
        }
    }
}
