/*
 * Generates CREATE TABLE, rename, drop and index statements, with table, column and index names
 * wrapped through HanaDbUtilities. A table can be created from a DataTable, where helper columns
 * may be added, or from migration column definitions. Both paths end in a body of the form "(
 * columns , PRIMARY KEY(...) )". The text for each column comes from
 * AlterTableColumnSqlBuilder.CreateColumnSql.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using System.Data;
using System.Text;

namespace HanaDbWrapper
{
    internal class TableSqlBuilder
    {
        private const string _concurrenceControlColumnName = "FGC_Rowversion";

        private const string _updateHelpColumnName = "FGC_UpdateHelp";

        /// <summary>
        /// The column text is built from the table that GetAutoFitColumnTable returns, while the
        /// table name comes from the original dataTable. A null options becomes a default instance.
        /// An instance supplied by the caller is changed in place, since AutoFixLength is
        /// overwritten with 4000.
        /// </summary>
        public static string GetCreateTableSql(string tableSchema, System.Data.DataTable dataTable, FgcCreateTableOptions options = null)
        {
            var fixedDataTable = DbCommonHelper.GetAutoFitColumnTable(dataTable, 500);
            if (options == null)
            {
                options = new FgcCreateTableOptions();
            }

            // 鉴于 options 可能会被构造时考虑到 MySql，修改其 AutoFixLength 为满足此数据库的范围
            options.AutoFixLength = 4000;

            var createTableSql = CreateTableBodySql(fixedDataTable, options);
            return $"CREATE TABLE {HanaDbUtilities.Instance.GetWrapperFullName(dataTable.TableName, tableSchema)} {createTableSql}";
        }

        public static string GetCreateTableSql(string tableSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            var createTableSql = CreateTableBodySql(columnDefines, pkDefine);
            return $"CREATE TABLE {HanaDbUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} {createTableSql}";
        }

        private static string CreateTableBodySql(System.Data.DataTable dataTable, FgcCreateTableOptions options)
        {
            var tb = "( {0} {1} )";
            // CreateColumns must run before dataTable.PrimaryKey is read, because adding the ID
            // column also makes it the primary key, which then appears in the PRIMARY KEY clause.
            // Without keys the clause is empty and the body holds only the columns.
            string firstPart = CreateColumns(dataTable, options);

            string multiPKSql = "";
            if (dataTable.PrimaryKey.Any())
            {
                multiPKSql = ", " + CreateMultiPrimaryKeySql(dataTable.PrimaryKey.Select(pk => pk.ColumnName));
            }

            return string.Format(tb, firstPart, multiPKSql);
        }

        private static string CreateTableBodySql(List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
        {
            // Each FgcColumnDefine becomes one column clause. The key columns are named in a
            // separate PRIMARY KEY clause rather than in each column.
            var columns = columnDefines.Select(columnDefine => AlterTableColumnSqlBuilder.CreateColumnSql(columnDefine));

            string firstPart = string.Join(",", columns);

            string multiPKSql = "";
            if (pkDefine.PrimaryKeys.Any())
            {
                multiPKSql = ", " + CreateMultiPrimaryKeySql(pkDefine.PrimaryKeys);
            }

            return $"( {firstPart} {multiPKSql} )";
        }

        private static string CreateMultiPrimaryKeySql(IEnumerable<string> pkList)
        {
            return "PRIMARY KEY(" + string.Join(", ", pkList.Select(pk => HanaDbUtilities.Instance.GetObjectNameWithSeparator(pk))) + ")";
        }

        private static string CreateColumns(System.Data.DataTable dataTable, FgcCreateTableOptions options)
        {
            var columnSqls = new List<string>();
            
            // 表名不分大小写的情况下，列名也要不分大小写对待
            var existedColumnName = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DataColumn col in dataTable.Columns)
            {
                existedColumnName.Add(col.ColumnName);
            }

            // The ID column is inserted at position 0 as a non-null, unique int counting from 1 in
            // steps of 1. It becomes the sole primary key, replacing any key the table already
            // had. If a column named ID already exists in any letter case, GetDefaultName picks
            // another name from the collected names.
            if (options.AutoCreateID)
            {
                var autoIDColumnName = "ID";
                if (existedColumnName.Contains(autoIDColumnName))
                {
                    autoIDColumnName = DbCommonHelper.GetDefaultName(autoIDColumnName, existedColumnName);
                }

                var autoIDColumn = new DataColumn()
                {
                    ColumnName = autoIDColumnName,
                    AutoIncrement = true,
                    AutoIncrementSeed = 1,
                    AutoIncrementStep = 1,
                    AllowDBNull = false,
                    DataType = typeof(int)
                };

                autoIDColumn.SetUnique(true);

                dataTable.Columns.Insert(0, autoIDColumn);
                dataTable.PrimaryKey = new[] { autoIDColumn };
            }

            if (options.AutoCreateUpdateHelpColumn && !existedColumnName.Contains(_updateHelpColumnName))
            {
                var updateHelpColumn = new DataColumn()
                {
                    ColumnName = _updateHelpColumnName,
                    AutoIncrement = false,
                    AllowDBNull = true,
                    DataType = typeof(string),
                    MaxLength = 40
                };

                // FGC_UpdateHelp is appended last as a nullable string of at most 40 characters;
                // it is only added when no existing column already has this name.
                dataTable.Columns.Add(updateHelpColumn);
            }

            // Columns are emitted in table order, so an added ID column comes first and an added
            // FGC_UpdateHelp column comes last.
            foreach (System.Data.DataColumn col in dataTable.Columns)
            {
                columnSqls.Add(AlterTableColumnSqlBuilder.CreateColumnSql(col, options));
            }

            return string.Join(",", columnSqls);
        }

        public static string GetDropTableSql(string tableSchema, string tableName)
        {
            return "DROP TABLE " + HanaDbUtilities.Instance.GetWrapperFullName(tableName,tableSchema);
        }

        public static string GetRenameTableSql(string tableSchema, string oldTableName, string newTableName)
        {
            // Only the old name is qualified with the schema; the new name after TO is wrapped
            // alone.
            return $"RENAME TABLE {HanaDbUtilities.Instance.GetWrapperFullName(oldTableName, tableSchema)} TO {HanaDbUtilities.Instance.GetObjectNameWithSeparator(newTableName)};";
        }

        /// <summary>
        /// 创建非聚集索引
        /// </summary>
        /// <param name="tableSchema">表的Schema名字</param>
        /// <param name="tableName">表名</param>
        /// <param name="indexName">索引名</param>
        /// <param name="columnNames">列名</param>
        /// <param name="isUnique">是否为唯一索引</param>
        /// <returns></returns>
        public static string GetCreateNonclusteredIndexesSql(string tableSchema, string tableName, string indexName, List<string> columnNames, bool isUnique = false)
        {
            // Each column is wrapped and followed by a comma, and the trailing comma is trimmed.
            // Example: ["FGC_UpdateHelp"] gives a CREATE INDEX statement over that single column,
            // and isUnique true puts UNIQUE before INDEX. The index name is wrapped without a
            // schema.
            StringBuilder colsql = new StringBuilder();
            columnNames.ForEach(columnName =>
            {
                colsql.Append(HanaDbUtilities.Instance.GetObjectNameWithSeparator(columnName) + ",");
            });
            return $"CREATE {(isUnique ? "UNIQUE" : "")} INDEX {HanaDbUtilities.Instance.GetWrapperFullName(indexName)} ON {HanaDbUtilities.Instance.GetWrapperFullName(tableName,tableSchema)}" + $" ({colsql.ToString().TrimEnd(',')});";
        }

        public static string GetDropIndexSql(string tableSchema, string tableName, string indexName)
        {
            return $"DROP INDEX {HanaDbUtilities.Instance.GetWrapperFullName(indexName)};";
        }
    }
}
