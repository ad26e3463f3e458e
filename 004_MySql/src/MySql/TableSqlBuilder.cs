/*
 * Generates MySQL table-level DDL: CREATE TABLE from either a DataTable or a list of
 * FgcColumnDefine, plus DROP, RENAME, index creation and removal, and an INFORMATION_SCHEMA query
 * that counts an index's rows. The DataTable path auto-fits column lengths and renders each column
 * through CreateColumnSqlBuilder. It may also add an ID key, a row-version column and an
 * update-help column, then appends the primary key and an AUTO_INCREMENT table option. Both CREATE
 * paths end with InnoDB and utf8mb4.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MySql;

internal class TableSqlBuilder
{
    /// <summary>
    /// Names of the optional row-version and update-help columns that CreateColumns adds.
    /// </summary>
    private const string _concurrenceControlColumnName = "FGC_Rowversion";
    private const string _updateHelpColumnName = "FGC_UpdateHelp";

    /// <summary>
    /// AutoFixLength is always set to 4000, overwriting any value the caller gave, and a
    /// caller-supplied options object is changed in place.
    /// </summary>
    public static string GetCreateTableSql(DataTable dataTable, FgcCreateTableOptions options = null)
    {
        var dataTableForCreate = DbCommonHelper.GetAutoFitColumnTable(dataTable, 190);
        options ??= new FgcCreateTableOptions();
        options.AutoFixLength = 4000;
        var tableBodySql = CreateTableBodySql(dataTableForCreate, options);
        return $"CREATE TABLE {MySqlDButilities.Instance.GetObjectNameWithSeparator(dataTable.TableName)} {tableBodySql} ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;";
    }

    /// <summary>
    /// CreateColumns must run before PrimaryKey and CreateAutoIncrement are read, because it may
    /// insert the ID column and make it the key. That column then appears in PRIMARY KEY(...) and
    /// sets the AUTO_INCREMENT value.
    /// </summary>
    private static string CreateTableBodySql(DataTable dataTable, FgcCreateTableOptions options)
    {
        var tableSql = "( {0} {1} ) {2} ";
        var columnSql = CreateColumns(dataTable, options);
        var pkList = "";
        if (dataTable.PrimaryKey.Any())
        {
            pkList = ", " + CreateMultiPrimaryKeySql(dataTable.PrimaryKey.Select((pk) => pk.ColumnName).ToList());
        }
        return string.Format(tableSql, columnSql, pkList, CreateAutoIncrement(dataTable));
    }

    /// <summary>
    /// The table's starting value is the largest AutoIncrementSeed among auto-increment columns,
    /// never below 1. Example: seeds 0 and 100 give AUTO_INCREMENT = 100, a single seed of -5 gives
    /// 1, and no such column gives an empty string.
    /// </summary>
    private static string CreateAutoIncrement(DataTable dataTable)
    {
        long SeedNumber = 1;
        bool isHaveAutoIncrement = false;
        string AutoIncrementSql = $"AUTO_INCREMENT = {{0}}";
        foreach (DataColumn dc in dataTable.Columns)
        {
            if (dc.AutoIncrement)
            {
                isHaveAutoIncrement = true;
                SeedNumber = Math.Max(SeedNumber, dc.AutoIncrementSeed);
            }
        }
        if (isHaveAutoIncrement)
            return string.Format(AutoIncrementSql, SeedNumber);
        return "";
    }

    private static string CreateMultiPrimaryKeySql(List<string> pkList)
    {
        return new PrimaryKeySqlBuilder().GetMultiPrimaryKeyDefineSql(pkList);
    }

    /// <summary>
    /// Changes the passed table: each column added here goes into dataTable as well as into the SQL
    /// list.
    /// </summary>
    private static string CreateColumns(DataTable dataTable, FgcCreateTableOptions options)
    {
        var columnStrs = new List<string>();
        var nameSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (DataColumn column in dataTable.Columns)
        {
            columnStrs.Add(new CreateColumnSqlBuilder().CreateColumnSql(column, options: options));
            nameSet.Add(column.ColumnName);
        }

        if (options.AutoCreateID)
        {
            var pkName = "ID";
            // The name check ignores case, so an existing column named id also makes
            // GetDefaultName choose another name.
            if (nameSet.Contains(pkName))
            {
                pkName = DbCommonHelper.GetDefaultName(pkName, nameSet);
            }

            var col = new DataColumn
            {
                ColumnName = pkName,
                AutoIncrement = true,
                AutoIncrementSeed = 1,
                AutoIncrementStep = 1,
                AllowDBNull = false,
                DataType = typeof(int)
            };
            col.SetUnique(true);

            // Inserted at position 0 in both the table and the SQL list, so the ID column comes
            // first.
            dataTable.Columns.Insert(0, col);
            dataTable.PrimaryKey = new DataColumn[] { col };
            columnStrs.Insert(0, new CreateColumnSqlBuilder().CreateColumnSql(col));
        }

        // Added without a name check and rendered as the self-updating TIMESTAMP(6) column.
        if (options.AutoCreateConcurrenceControlColumn)
        {
            var col = new DataColumn
            {
                ColumnName = _concurrenceControlColumnName,
                AutoIncrement = false,
                AllowDBNull = true,
                DataType = typeof(byte[])
            };
            dataTable.Columns.Add(col);
            columnStrs.Add(new CreateColumnSqlBuilder().CreateTimeStampColumnSql(col));
        }

        // Skipped when a column of that name already exists; otherwise adds a nullable string
        // column of length 40.
        if (options.AutoCreateUpdateHelpColumn && !dataTable.Columns.Contains(_updateHelpColumnName))
        {
            var col = new DataColumn
            {
                ColumnName = _updateHelpColumnName,
                AutoIncrement = false,
                AllowDBNull = true,
                DataType = typeof(string),
                MaxLength = 40,
            };
            dataTable.Columns.Add(col);
            columnStrs.Add(new CreateColumnSqlBuilder().CreateColumnSql(col));
        }

        return string.Join(",", columnStrs);
    }


    public static string GetCreateTableSql(string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
    {
        var tableBodySql = CreateTableBodySql(columnDefines, pkDefine);

        return $"CREATE TABLE {MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName)} {tableBodySql} ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;";
    }

    /// <summary>
    /// Unlike the DataTable path, no ID column, helper columns or AUTO_INCREMENT option are added;
    /// the body holds only the columns and the primary key.
    /// </summary>
    private static string CreateTableBodySql(List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
    {
        var sqlBuilder = new CreateColumnSqlBuilder();
        var columnSql = String.Join(", ", columnDefines.Select((columnDefine) => sqlBuilder.CreateColumnSql(columnDefine)));

        var pkList = "";
        if (pkDefine.PrimaryKeys.Any())
        {
            pkList = ", " + CreateMultiPrimaryKeySql(pkDefine.PrimaryKeys);
        }
        var tableSql = $"( {columnSql} {pkList} )";

        return tableSql;
    }

    public static string GetDropTableSql(string tableName)
    {
        return "DROP TABLE " + MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName) + ";";
    }


    /// <summary>
    /// Equal names, compared exactly, give an empty string, so the caller may get no statement to
    /// run.
    /// </summary>
    public static string GetRenameTableSql(string oldName, string newName)
    {
        if (oldName != newName)
        {
            return string.Format("ALTER TABLE {0} RENAME TO {1};", MySqlDButilities.Instance.GetObjectNameWithSeparator(oldName), MySqlDButilities.Instance.GetObjectNameWithSeparator(newName));
        }
        return "";
    }

    /// <summary>
    /// Column names are joined by commas and the last comma is trimmed. When isUnique is false the
    /// UNIQUE keyword is left out and an extra space remains.
    /// </summary>
    public static string GetCreateNonclusteredIndexesSql(string tableSchema, string tableName, string indexName, List<string> columnNames, bool isUnique = false)
    {
        StringBuilder colsql = new();
        columnNames.ForEach(columnName =>
        {
            colsql.Append($"{MySqlDButilities.Instance.GetObjectNameWithSeparator(columnName)},");
        });

        return $"ALTER TABLE {MySqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} " +
            $"ADD {(isUnique ? "UNIQUE" : "")} INDEX {MySqlDButilities.Instance.GetObjectNameWithSeparator(indexName)}({colsql.ToString().TrimEnd(',')});";
    }

    public static string GetDropIndexSql(string tableSchema, string tableName, string indexName)
    {
        return $"ALTER TABLE {MySqlDButilities.Instance.GetWrapperFullName(tableName,tableSchema)} DROP INDEX {MySqlDButilities.Instance.GetWrapperFullName(indexName, null)};";
    }

    /// <summary>
    /// Without a schema, the query matches the table and index names in every schema. All values
    /// are embedded as quoted literals after EscapeLiteral.
    /// </summary>
    public static string GetCheckIndexSql(string tableSchema, string tableName, string indexName)
    {
        if (!String.IsNullOrEmpty(tableSchema))
        {
            return $"SELECT COUNT(*) AS CNT FROM INFORMATION_SCHEMA.STATISTICS WHERE TABLE_SCHEMA = '{EscapeLiteral(tableSchema)}' AND TABLE_NAME = '{EscapeLiteral(tableName)}' AND INDEX_NAME = '{EscapeLiteral(indexName)}';";
        }

        return $"SELECT COUNT(*) AS CNT FROM INFORMATION_SCHEMA.STATISTICS WHERE TABLE_NAME = '{EscapeLiteral(tableName)}' AND INDEX_NAME = '{EscapeLiteral(indexName)}';";
    }

    /// <summary>
    /// Doubles backslashes and single quotes, so O'Brien becomes O''Brien; a null value stays null.
    /// </summary>
    private static string EscapeLiteral(string value)
    {
        return value?.Replace("\\", "\\\\").Replace("'", "''");
    }
}
