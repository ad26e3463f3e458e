/*
 * Generates table-level DDL: CREATE TABLE from either a DataTable or front-end column and key
 * definitions, plus drop, rename, constraint and nonclustered index statements. Column text comes
 * from CreateColumnSqlBuilder. Primary keys come from PrimaryKeySqlBuilder and are appended as one
 * table-level NOT ENFORCED nonclustered key. The DataTable path can add an ID column and an
 * FGC_UpdateHelp column to the table it works on, and it reads the primary key only after those
 * columns exist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using AzureSynapseDedicatedWrapper.SqlBuilder;
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;

namespace AzureSynapseDedicatedWrapper;

internal static class TableSqlBuilder
{
    /// <summary>
    /// Name of the nullable string column added when AutoCreateUpdateHelpColumn is on; an existing
    /// column of this name is left as is.
    /// </summary>
    private const string _updateHelpColumnName = "FGC_UpdateHelp";

    public static string GetCreateTableSql(string tableSchema, DataTable dataTable, FgcCreateTableOptions? options = null)
    {
        // The body is built from this returned table, while the statement uses the name of the
        // table passed in.
        var dataTableToUse = dataTable.GetAutoFitColumnTable(500);

        if (options == null)
        {
            options = new FgcCreateTableOptions();
        }

        // These two settings are fixed whatever the caller passed. Strings longer than 4000 become
        // nvarchar(max) in Common.GetTypeName, and no concurrency column is requested.
        options.AutoFixLength = 4000;

        options.AutoCreateConcurrenceControlColumn = false;

        string tableBody = CreateTableBodySql(dataTableToUse, options);

        return $"CREATE TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(dataTable.TableName, tableSchema)} {tableBody};";
    }

    /// <summary>
    /// 根据前端表结构定义传入的FgcColumnDefine和FgcPrimaryKeyDefine创建对应的sql语句
    /// </summary>
    public static string GetCreateTableSql(string tableSchema, string tableName, List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
    {
        var tableBody = CreateTableBodySql(columnDefines, pkDefine);

        return $"CREATE TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} {tableBody};";
    }

    private static string CreateTableBodySql(List<FgcColumnDefine> columnDefines, FgcPrimaryKeyDefine pkDefine)
    {
        CreateColumnSqlBuilder builder = new CreateColumnSqlBuilder();
        var sqlSegments = string.Join(", ", columnDefines.Select(columnDefine => builder.CreateColumnSql(columnDefine)));

        string primaryKeys = "";
        if (pkDefine.PrimaryKeys.Any())
        {
            // The leading comma places the key clause after the column list; an empty key list
            // leaves only the columns.
            primaryKeys = ", " + CreateMultiPrimaryKeySql(pkDefine.PrimaryKeys);
        }

        return $"( {sqlSegments} {primaryKeys} )";
    }

    private static string CreateTableBodySql(DataTable dataTable, FgcCreateTableOptions options)
    {
        const string builder = "( {0} {1} )";
        // Columns must be built first, because CreateColumns may insert an ID column and make it
        // the primary key, which the check below then picks up.
        string columnSql = CreateColumns(dataTable, options);
        string primaryKeys = "";
        if (dataTable.PrimaryKey.Any())
        {
            primaryKeys = ", " + CreateMultiPrimaryKeySql(dataTable.PrimaryKey
                .Select(pk => pk.ColumnName).ToList());
        }

        return string.Format(builder, columnSql, primaryKeys);
    }

    private static string CreateMultiPrimaryKeySql(List<string> pkList)
    {
        return new PrimaryKeySqlBuilder().GetMultiPrimaryKeyDefineSql(pkList);
    }

    private static string CreateColumns(DataTable dataTable, FgcCreateTableOptions options)
    {
        List<string> columns = new List<string>();

        // The set is case-insensitive, so an existing column named id also clashes with ID.
        HashSet<string> columnNamesSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (DataColumn column in dataTable.Columns)
        {
            columns.Add(new CreateColumnSqlBuilder().CreateColumnSql(column, options));
            columnNamesSet.Add(column.ColumnName);
        }

        if (options.AutoCreateID)
        {
            var idName = "ID";
            if (columnNamesSet.Contains(idName))
            {
                // On a clash, the name comes from DbCommonHelper.GetDefaultName with the set of
                // names already taken.
                idName = DbCommonHelper.GetDefaultName(idName, columnNamesSet);
            }

            DataColumn newColIDColumn = new DataColumn
            {
                ColumnName = idName, AutoIncrement = true, AutoIncrementSeed = 1, AutoIncrementStep = 1, AllowDBNull = false, DataType = typeof(int)
            };
            newColIDColumn.SetUnique(true);
            // The ID column is inserted at position 0 in both the table and the SQL list, so it
            // comes first, and it replaces any existing primary key.
            dataTable.Columns.Insert(0, newColIDColumn);
            dataTable.PrimaryKey = new DataColumn[] { newColIDColumn };
            columns.Insert(0, new CreateColumnSqlBuilder().CreateColumnSql(newColIDColumn));
        }

        // Skipped when the column already exists, so this column is not added twice.
        if (options.AutoCreateUpdateHelpColumn && !dataTable.Columns.Contains(_updateHelpColumnName))
        {
            DataColumn newColIDColumn = new DataColumn
            {
                ColumnName = _updateHelpColumnName, AutoIncrement = false, AllowDBNull = true, DataType = typeof(string)
            };
            dataTable.Columns.Add(newColIDColumn);
            columns.Add(new CreateColumnSqlBuilder().CreateColumnSql(newColIDColumn));
        }

        return string.Join(",", columns);
    }

    public static string GetDropTableSql(string tableSchema, string tableName)
    {
        var tableNameWithSchema = AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema);
        // OBJECT_ID receives the same wrapped name as a literal with quotes doubled. Type U limits
        // the check to user tables, and the statement does nothing when the table is missing.
        return
            $"IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'{tableNameWithSchema?.Replace("'", "''")}') AND type in (N'U')) DROP TABLE {tableNameWithSchema};";
    }

    public static string GetRenameTableSql(string tableSchema, string oldName, string newName)
    {
        // The comparison is ordinal, so a change of case alone still renames. An unchanged name
        // returns an empty string instead of a statement.
        if (oldName != newName)
        {
            // The target name carries no schema.
            return $"RENAME OBJECT {AzureSynapseDButilities.Instance.GetWrapperFullName(oldName, tableSchema)} TO {AzureSynapseDButilities.Instance.GetWrapperFullName(newName)};";
        }

        return "";
    }

    public static string GetDropConstraintSql(string tableSchema, string tableName, string constraintName)
    {
        return
            $"ALTER TABLE {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP CONSTRAINT {AzureSynapseDButilities.Instance.GetWrapperFullName(constraintName)};";
    }

    /// <summary>
    /// 创建非聚集索引
    /// </summary>
    public static string GetCreateNonclusteredIndexesSql(string tableSchema, string tableName, string indexName, List<string> columnNames, bool isUnique = false)
    {
        var colsql = new StringBuilder();

        columnNames.ForEach(columnName =>
        {
            // Each name gets a trailing comma, which is trimmed once at the end; for example, two
            // columns give a,b in wrapped form.
            colsql.Append($"{AzureSynapseDButilities.Instance.GetWrapperFullName(columnName)},");
        });

        return $"CREATE {(isUnique ? "UNIQUE NOT ENFORCED" : "")} NONCLUSTERED INDEX {AzureSynapseDButilities.Instance.GetWrapperFullName(indexName)} ON {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ({colsql.ToString().TrimEnd(',')});";
    }

    /// <summary>
    /// 删除索引
    /// </summary>
    public static string GetDropIndexSql(string tableSchema, string tableName, string indexName)
    {
        // The existence check compares the raw schema, table and index names against the sys
        // catalog views, with quotes doubled; only an index that is found gets dropped.
        return $"IF EXISTS (" +
               $"SELECT i.name AS index_name FROM \r\n" +
               $"sys.indexes i\r\n" +
               $"JOIN sys.tables t ON i.object_id = t.object_id\r\n" +
               $"JOIN sys.schemas s ON t.schema_id = s.schema_id\r\n" +
               $"WHERE s.name = '{tableSchema?.Replace("'", "''")}' AND t.name = '{tableName?.Replace("'", "''")}' AND i.name = '{indexName?.Replace("'", "''")}')" +
               $"DROP INDEX {AzureSynapseDButilities.Instance.GetWrapperFullName(indexName)} ON {AzureSynapseDButilities.Instance.GetWrapperFullName(tableName, tableSchema)};";
    }
}
