// Stand-in for the host's SDK: the base class of the database wrappers and the host's helpers
// around ADO.NET. The host creates a wrapper with its connection string, sets its contexts and calls
// its members; the members a wrapper only calls do the plain ADO.NET work here over the wrapper's
// own CreateConnection/CreateCommand/CreateAdapter and its DBUtilities quotes.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.Log;

namespace GrapeCity.Forguncy.DataBaseApi
{
    public abstract class DataWrapperBase : IDisposable
    {
        protected static readonly Regex _dataTypeFilterRegex = new Regex(@"\(([0-9])\)", RegexOptions.Compiled);

        private readonly Dictionary<string, DataTable> _schemaCache = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);

        protected DataWrapperBase(string connectionString, Guid id)
        {
            ConnectionString = connectionString;
            Id = id;
        }

        public Guid Id { get; }
        public string ConnectionString { get; set; }
        public List<DatabaseHandleResult> Logs { get; set; } = new List<DatabaseHandleResult>();
        public object LastInsertId { get; set; }
        public Dictionary<string, object> LastInsertValues { get; set; }
        public ISqlTranslatorContext SqlTranslatorContext { get; set; }
        public IAutoIDGeneratorContext AutoIDContext { get; set; }
        public DataBasePluginConfig DataBaseConfigContext { get; set; }
        public string LanguageContext { get; set; }
        public virtual string DatabaseWrapperType => GetType().Name;
        public virtual string DataProviderName => GetType().Namespace;
        protected virtual bool SettingParameterTypeWhenUpdate => false;

        protected static IDictionary<string, string> BaseCommonlyStatements { get; } = new Dictionary<string, string>
        {
            ["SELECT"] = "SELECT * FROM {0}",
        };

        public abstract DbConnection CreateConnection(string connectionStr);
        public abstract DbCommand CreateCommand();
        public abstract DbDataAdapter CreateAdapter(DbCommand cmd);
        protected abstract IDBUtilities GetDBUtilities();

        public virtual DbConnection GetConnection() => null;
        public virtual string EnsureTableSchema(string tableSchema) => tableSchema;
        public virtual void BeginTransaction(IsolationLevel? isolationLevel = null, bool closeFk = false) { }
        public virtual void CommitTransaction() { }
        public virtual void RollbackTransaction() { }
        public virtual void SwitchIdentityInsertSetting(bool Open, string tableSchema, string tableName, List<string> columnNames = null) { }
        public virtual bool CheckDataTableRowVersion(string tableName, string tableSchema, string rowVersionName) => true;
        protected virtual string GetAllTriggersSql() => null;

        protected virtual void SqlErrorHandler(DbException dbEx) => throw dbEx;

        protected virtual Type GetDotNetTypeByParamType(int paramType) => typeof(string);

        public virtual DbParameter CreateDBDbParameter(string name, object value, ColumnInfo columnInfo)
        {
            var parameter = CreateCommand().CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            return parameter;
        }

        /// <summary>Converts an ExecuteSql argument to the .NET type of its database type code.</summary>
        protected object ConvertParameterValue(object value, string name, int paramType) =>
            value == null ? DBNull.Value : ForguncyCoreUtilities.SuperConverter.Convert(value, GetDotNetTypeByParamType(paramType));

        // ---- plain ADO.NET work ----

        /// <summary>The SQL and parameters as the driver takes them; plain drivers take them as they are.</summary>
        protected virtual (string sqlString, IEnumerable<DbParameter> parameters) ConvertSqlStringAndParameters(string commandText, IEnumerable<DbParameter> parameters) =>
            (commandText, parameters);

        protected virtual void BuildCommand(DbCommand command, string sql, IEnumerable<DbParameter> parameters)
        {
            (sql, parameters) = ConvertSqlStringAndParameters(sql, parameters);
            command.CommandText = sql;
            command.Parameters.Clear();
            if (parameters != null)
            {
                foreach (var parameter in parameters) command.Parameters.Add(parameter);
            }
        }

        public DataTable FillData(string sql, DataTable table = null, IEnumerable<DbParameter> parameters = null)
        {
            table ??= new DataTable();
            try
            {
                using var command = CreateCommand();
                BuildCommand(command, sql, parameters);
                using var adapter = CreateAdapter(command);
                adapter.ForguncyFill(table, Logs);
            }
            catch (DbException e)
            {
                SqlErrorHandler(e);
            }
            return table;
        }

        public int ExecuteNonQueryCommand(string sql, IEnumerable<DbParameter> parameters = null)
        {
            try
            {
                using var command = CreateCommand();
                BuildCommand(command, sql, parameters);
                return command.ForguncyExecuteNonQuery(Logs);
            }
            catch (DbException e)
            {
                SqlErrorHandler(e);
                throw;
            }
        }

        protected virtual void ExecuteNonQueryCommand(string sql) => ExecuteNonQueryCommand(sql, null);

        /// <summary>The prefix of the parameter names in this database's SQL, e.g. @p.</summary>
        protected string ParameterNamePrefix => (GetDBUtilities() as DBUtilities)?.DbParameterNamePrefix ?? "@p";

        public virtual bool IsColumnExist(string tableSchema, string tableName, string columnName) =>
            GetDataTableSchema(tableName, tableSchema).Columns.Contains(columnName);

        /// <summary>The data table with the columns' settings (types, keys, lengths) of the schema table.</summary>
        protected DataTable AddDataTableSchema(DataTable dataTable, DataTable schemaTable)
        {
            var result = schemaTable.Clone();
            result.TableName = dataTable.TableName;
            foreach (DataRow row in dataTable.Rows) result.ImportRow(row);
            return result;
        }

        public virtual async Task<DataTable> FillTableAsync(string commandText, IEnumerable<DbParameter> parameters)
        {
            var table = new DataTable();
            using var command = CreateCommand();
            BuildCommand(command, commandText, parameters);
            using var reader = await command.ForguncyExecuteReaderAsync(Logs);
            table.Load(reader);
            return table;
        }

        /// <summary>Runs custom SQL: a query gives its rows as a table, anything else the affected count.</summary>
        protected virtual async Task<object> DoSqlExecutionAsync(string sql, DbParameter[] parameters, int secondTimeout)
        {
            try
            {
                using var command = CreateCommand();
                BuildCommand(command, sql, parameters);
                command.CommandTimeout = secondTimeout;
                using var reader = await command.ForguncyExecuteReaderAsync(Logs);
                if (reader.FieldCount == 0)
                {
                    return reader.RecordsAffected;
                }
                var table = new DataTable();
                table.Load(reader);
                return table;
            }
            catch (DbException e)
            {
                SqlErrorHandler(e);
                throw;
            }
        }

        public List<DbParameter> CreateParameterCollection() => new List<DbParameter>();

        public virtual string GetTableNameString(string tableName, string tableSchema) =>
            GetDBUtilities().GetWrapperFullName(tableName, EnsureTableSchema(tableSchema));

        public virtual string GetFieldNameString(string fieldName) => GetDBUtilities().GetObjectNameWithSeparator(fieldName);

        /// <summary>The name of the next parameter to add to the collection.</summary>
        protected virtual string GetDbParameterName(ICollection<DbParameter> parameters) =>
            (GetDBUtilities() as DBUtilities)?.GetDbParameterName(parameters.Count) ?? "@p" + parameters.Count;

        private const string SchemaOnlyQueryKey = "62E872D5-9527-4514-8A95-8AF403BF0E51";

        /// <summary>Adds a parameter of the value under the next name, which it gives.</summary>
        public string CreateParameter(object value, ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            var name = GetDbParameterName(parameters);
            parameters.Add(CreateDBDbParameter(name, value, columnInfo ?? new ColumnInfo()));
            return name;
        }

        /// <summary>Each dictionary matches a row on all its columns; the dictionaries are OR'ed.</summary>
        public string GetWhereString(string tableSchema, string tableName, List<Dictionary<string, object>> query, ICollection<DbParameter> parameters)
        {
            var types = GetTableDataTypeInfo(tableName, tableSchema);
            var ors = new List<string>();
            foreach (var row in query)
            {
                // The host's query for a table's structure alone: it matches no row.
                if (row.ContainsKey(SchemaOnlyQueryKey))
                {
                    ors.Add("(1=0)");
                    continue;
                }
                var ands = new List<string>();
                foreach (var item in row)
                {
                    if (item.Value == null || item.Value == DBNull.Value)
                    {
                        ands.Add(GetFieldNameString(item.Key) + " IS NULL");
                        continue;
                    }
                    var name = GetDbParameterName(parameters);
                    types.TryGetValue(item.Key, out var info);
                    parameters.Add(CreateDBDbParameter(name, item.Value, info ?? new ColumnInfo { ColumnName = item.Key }));
                    ands.Add(GetFieldNameString(item.Key) + " = " + name);
                }
                ors.Add("(" + string.Join(" AND ", ands) + ")");
            }
            return string.Join(" OR ", ors);
        }

        protected string GetInsertSql(DataTable table, DataRow row, ICollection<DbParameter> parameters, string tableSchema, Dictionary<string, ColumnInfo> columnTypes)
        {
            var values = (GetDBUtilities() as DBUtilities)?.GetRowValue(row, table) ?? new Dictionary<string, object>();
            RemoveRowVersionColumn(values);
            var names = new List<string>();
            foreach (var item in values)
            {
                var name = GetDbParameterName(parameters);
                columnTypes.TryGetValue(item.Key, out var info);
                parameters.Add(CreateDBDbParameter(name, item.Value, info ?? new ColumnInfo { ColumnName = item.Key }));
                names.Add(name);
            }
            return $"INSERT INTO {GetTableNameString(table.TableName, tableSchema)} ({string.Join(",", values.Keys.Select(GetFieldNameString))}) VALUES ({string.Join(",", names)})";
        }

        protected void RemoveRowVersionColumn(Dictionary<string, object> values)
        {
            values?.Remove("FGC_Rowversion");
        }

        /// <summary>The table's columns as the database reports them, cached until the table changes.</summary>
        public DataTable GetDataTableSchema(string tableName, string tableSchema)
        {
            var key = EnsureTableSchema(tableSchema) + "." + tableName;
            if (!_schemaCache.TryGetValue(key, out var schema))
            {
                schema = GetTableDefine(tableSchema, tableName);
                _schemaCache[key] = schema;
            }
            return schema;
        }

        public void UpdateTableSchemaCache(string tableName, string tableSchema)
        {
            _schemaCache.Remove(EnsureTableSchema(tableSchema) + "." + tableName);
        }

        protected virtual Dictionary<string, ColumnInfo> GetTableDataTypeInfo(string tableName, string tableSchema)
        {
            var result = new Dictionary<string, ColumnInfo>(StringComparer.OrdinalIgnoreCase);
            if (tableName == null) return result;
            foreach (DataColumn column in GetDataTableSchema(tableName, tableSchema).Columns)
            {
                result[column.ColumnName] = new ColumnInfo { ColumnName = column.ColumnName, DataType = column.GetColumnDBType(), Type = column.DataType };
            }
            return result;
        }

        /// <summary>Each column's database type, by column name.</summary>
        protected Dictionary<string, string> GetColumnTypeDefineDic(string tableName, string tableSchema) =>
            GetTableDataTypeInfo(tableName, tableSchema).ToDictionary(c => c.Key, c => c.Value.DataType);

        public ColumnInfo GetColumnInfoFromDb(string tableSchema, string tableName, string columnName)
        {
            GetTableDataTypeInfo(tableName, tableSchema).TryGetValue(columnName, out var info);
            return info;
        }

        /// <summary>Reads back the row just inserted, by its auto-increment column, else its values.</summary>
        protected Dictionary<string, object> ReturningValues(string tableSchema, string tableName, List<DataColumn> queryColumns)
        {
            var schema = GetDataTableSchema(tableName, tableSchema);
            var key = schema.Columns.Cast<DataColumn>().FirstOrDefault(c => c.AutoIncrement);
            var query = key != null && LastInsertId != null
                ? new Dictionary<string, object> { [key.ColumnName] = LastInsertId }
                : LastInsertValues;
            var parameters = new List<DbParameter>();
            var sql = GetSelectCommand(tableName, tableSchema, query, parameters, 1, queryColumns?.Select(c => c.ColumnName).ToList());
            var table = FillData(sql, null, parameters);
            return table.Rows.Count == 0 ? null : table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => table.Rows[0][c]);
        }

        protected virtual string GetSelectColumnNamesString(string tableName, string tableSchema, List<string> columns = null) =>
            columns == null ? "*" : string.Join(",", columns.Select(GetFieldNameString));

        protected virtual string GetSelectCommand(string tableName, string tableSchema, Dictionary<string, object> queryInfos, ICollection<DbParameter> parameters, int? maxCount = null, List<string> columns = null)
        {
            var sql = $"SELECT {GetSelectColumnNamesString(tableName, tableSchema, columns)} FROM {GetTableNameString(tableName, tableSchema)}";
            if (queryInfos != null && queryInfos.Count > 0)
            {
                sql += " WHERE " + GetWhereString(tableSchema, tableName, new List<Dictionary<string, object>> { queryInfos }, parameters);
            }
            return sql;
        }

        /// <summary>The SELECT part of a CREATE VIEW statement.</summary>
        protected string GetPureViewSelectSql(string viewDefinition)
        {
            var match = Regex.Match(viewDefinition ?? "", @"\bAS\s+(SELECT\b.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return match.Success ? match.Groups[1].Value.Trim() : viewDefinition;
        }

        protected List<FgcRelationInfo> ConvertToDbRelationInfo(DataTable table)
        {
            string Text(DataRow row, string column) => table.Columns.Contains(column) && row[column] != DBNull.Value ? row[column].ToString() : null;
            return table.Rows.Cast<DataRow>().Select(row => new FgcRelationInfo
            {
                FKTable = Text(row, "FKTable"),
                FKColumn = Text(row, "FKColumn"),
                FKTableSchema = Text(row, "FK_TABLE_SCHEMA"),
                ConstraintName = Text(row, "ConstraintName"),
                PKTable = Text(row, "PKTable"),
                PKColumn = Text(row, "PKColumn"),
                PKTableSchema = Text(row, "PK_TABLE_SCHEMA"),
                UpdateRule = Text(row, "UPDATE_RULE"),
                DeleteRule = Text(row, "DELETE_RULE"),
            }).ToList();
        }

        // ---- the members wrappers override; the host calls them ----

        /// <summary>Fills the table with the rows of the select, at most maxRows of them.</summary>
        public virtual DataTable FillTable(DataTable dataTable, string tableName, string tableSchema, int? maxRows, string commandText = null, IEnumerable<DbParameter> parameters = null)
        {
            var parameterList = parameters?.ToList() ?? CreateParameterCollection();
            commandText ??= GetSelectCommand(tableName, tableSchema, null, parameterList, maxRows);
            return FillData(commandText, dataTable ?? new DataTable(tableName), parameterList);
        }

        /// <summary>Gives the table the columns of the adapter's select.</summary>
        protected virtual void FillingTableSchema(DbDataAdapter adapter, DataTable dataTable) => adapter.ForguncyFillSchema(dataTable, SchemaType.Source, Logs);

        public virtual List<global::Forguncy.DBFkInfo> GetDBTableForeignKeyInfo() =>
            GetRelationTable().Select(r => new global::Forguncy.DBFkInfo { FKTable = r.FKTable, FKColumn = r.FKColumn, PKTable = r.PKTable, PKColumn = r.PKColumn, ConstraintName = r.ConstraintName }).ToList();

        public virtual DataTable GetSqlDataTypes(string tableName, string tableSchema) => null;

        /// <summary>The SQL that reads a column's database type, by table, column and schema parameters.</summary>
        protected virtual string GetSqlDataTypeSql(DbParameter tableNameParameter, DbParameter columnNameParameter, DbParameter tableSchemaParameter) => null;

        /// <summary>The rows that match the query, with the given columns.</summary>
        public virtual DataTable GetDataTable(string tableName, string tableSchema, Dictionary<string, object> queryInfos, List<string> columns = null)
        {
            var parameters = CreateParameterCollection();
            return FillData(GetSelectCommand(tableName, tableSchema, queryInfos, parameters, null, columns), new DataTable(tableName), parameters);
        }

        public virtual void TruncateTable(string tableName, string tableSchema) =>
            ExecuteNonQueryCommand($"DELETE FROM {GetTableNameString(tableName, tableSchema)}", null);

        /// <summary>Creates the table and puts its rows in.</summary>
        public virtual void AddTable(string tableSchema, DataTable dataTable, FgcCreateTableOptions option = null, Action<int> reportProgress = null)
        {
            CreateTable(tableSchema, dataTable, option);
            InsertRowsAsync(dataTable.Rows.Cast<DataRow>().ToList(), tableSchema, reportProgress).GetAwaiter().GetResult();
        }

        public virtual void RemoveTableIndexes(string tableSchema, IEnumerable<string> indexes) { }

        protected virtual string GetValidateColumnNamesSQL(string tableParameterName, string tableSchemaParameterName) => null;

        /// <summary>The table's column names, read with the wrapper's own query.</summary>
        protected List<string> GetValidateColumnNames(string tableName, string tableSchema)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            var parameters = new List<DbParameter>();
            parameters.Add(CreateDBDbParameter(GetDbParameterName(parameters), tableName, new ColumnInfo()));
            if (tableSchema != null) parameters.Add(CreateDBDbParameter(GetDbParameterName(parameters), tableSchema, new ColumnInfo()));
            var sql = GetValidateColumnNamesSQL(parameters[0].ParameterName, tableSchema == null ? null : parameters[1].ParameterName);
            return FillData(sql, null, parameters).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
        }

        /// <summary>The row's own values, or where it has none the query's.</summary>
        protected Dictionary<string, object> ValidateQueryDicInfos(DataRow row, Dictionary<string, object> queryDic)
        {
            var values = (GetDBUtilities() as DBUtilities)?.GetRowValue(row, row.Table) ?? new Dictionary<string, object>();
            foreach (var item in queryDic ?? new Dictionary<string, object>()) values.TryAdd(item.Key, item.Value);
            return values;
        }

        /// <summary>The quoted names of the table's columns but the auto-increment ones, for an INSERT.</summary>
        protected string GetColumnNamesString(DataTable table) =>
            string.Join(",", table.Columns.Cast<DataColumn>().Where(c => !c.AutoIncrement).Select(c => GetFieldNameString(c.ColumnName)));

        /// <summary>A parameter for each of those columns' values in the row, in the same order.</summary>
        protected string GetColumnValuesString(DataTable table, DataRow row, ICollection<DbParameter> parameters, string tableSchema, Dictionary<string, ColumnInfo> columnTypes)
        {
            var names = new List<string>();
            foreach (DataColumn column in table.Columns)
            {
                if (column.AutoIncrement) continue;
                var name = GetDbParameterName(parameters);
                columnTypes.TryGetValue(column.ColumnName, out var info);
                parameters.Add(CreateDBDbParameter(name, row[column], info ?? new ColumnInfo { ColumnName = column.ColumnName }));
                names.Add(name);
            }
            return string.Join(",", names);
        }

        protected virtual string GetCheckTriggerExistSqlCommand(string databaseName, string triggerName) => null;

        public virtual string GetCreateTriggerSqlCommand(string tableName, string triggerName, string triggerTime, string triggerEvent, string command) => null;

        protected virtual async Task<Dictionary<string, object>> InsertRowAndGetQueryDicInfoAsync(DataRow masterRow, Dictionary<string, object> queryDic, string masterTableSchema, List<string> neededColumnNames, Dictionary<string, FgcAutoGenreatedIDInfo> autoGeneratedIDInfos) =>
            await InsertRowAsync(masterRow, masterTableSchema, true, neededColumnNames, autoGeneratedIDInfos);

        public virtual List<FgcRelationInfo> GetRelationTable() => new List<FgcRelationInfo>();

        public abstract DataTable GetTableDefine(string tableSchema, string tableName);

        public abstract bool IsTableExist(string tableSchema, string tableName);

        public virtual string GetTableRowVersionColumn(string tableName, string tableSchema, string rowVersionDataType = "timestamp") => null;

        public virtual DataTable GetAllData(string tableSchema, string tableName) =>
            FillData($"SELECT * FROM {GetTableNameString(tableName, tableSchema)}");

        public virtual void CreateTable(string tableSchema, DataTable dataTable, FgcCreateTableOptions options = null, CreateObjectOption createObjectOption = CreateObjectOption.CreateTableIfNotExists | CreateObjectOption.CreateIndexIfNotExists) { }

        public virtual async Task DeleteRowAsync(string tableSchema, string tableName, List<Dictionary<string, object>> query)
        {
            var parameters = CreateParameterCollection();
            var where = GetWhereString(tableSchema, tableName, query, parameters);
            using var command = CreateCommand();
            BuildCommand(command, $"DELETE FROM {GetTableNameString(tableName, tableSchema)} WHERE {where}", parameters);
            try
            {
                await command.ForguncyExecuteNonQueryAsync(Logs);
            }
            catch (DbException e)
            {
                SqlErrorHandler(e);
                throw;
            }
        }

        public virtual async Task InsertRowAsync(string tableSchema, string tableName, Dictionary<string, object> rowValue, Dictionary<string, string> typeDic)
        {
            var table = GetDataTableSchema(tableName, tableSchema).Clone();
            var row = table.NewRow();
            foreach (var item in rowValue) row[item.Key] = item.Value ?? DBNull.Value;
            var parameters = CreateParameterCollection();
            using var command = CreateCommand();
            BuildCommand(command, GetInsertSql(table, row, parameters, tableSchema, GetTableDataTypeInfo(tableName, tableSchema)), parameters);
            await command.ForguncyExecuteNonQueryAsync(Logs);
        }

        public virtual async Task<Dictionary<string, object>> InsertRowAsync(DataRow row, string tableSchema, bool getJustInsertedRow, List<string> queryColumnsList, Dictionary<string, FgcAutoGenreatedIDInfo> autoGenreatedIDInfos)
        {
            var values = (GetDBUtilities() as DBUtilities)?.GetRowValue(row, row.Table) ?? new Dictionary<string, object>();
            await InsertRowAsync(tableSchema, row.Table.TableName, values, null);
            return getJustInsertedRow ? ReturningValues(tableSchema, row.Table.TableName, queryColumnsList?.Select(c => row.Table.Columns[c]).Where(c => c != null).ToList()) : null;
        }

        /// <summary>Inserts the rows in one go; gives null when all went in, else the error message.</summary>
        public Task<string> InsertRowsAsync(string tableSchema, string tableName, List<Dictionary<string, object>> rowValues) =>
            InsertRowsAsync(tableSchema, tableName, rowValues, null);

        protected virtual async Task<string> InsertRowsAsync(string tableSchema, string tableName, List<Dictionary<string, object>> rowValues, Dictionary<string, string> typeDic, bool isSwitchIdentitySetting = false, bool isIdentityInsertOn = true)
        {
            foreach (var rowValue in rowValues) await InsertRowAsync(tableSchema, tableName, rowValue, typeDic);
            return null;
        }

        public virtual async Task InsertRowsAsync(List<DataRow> rows, string tableSchema, Action<int> reportProgress = null)
        {
            foreach (var row in rows) await InsertRowAsync(row, tableSchema, false, null, null);
        }

        public virtual async Task<int> UpdateRowAsync(DataTable dataTable, Dictionary<string, object> newValues, List<Dictionary<string, object>> queryInfo, string tableSchema = null)
        {
            var parameters = CreateParameterCollection();
            var sets = new List<string>();
            foreach (var item in newValues)
            {
                var name = GetDbParameterName(parameters);
                parameters.Add(CreateDBDbParameter(name, item.Value, new ColumnInfo { ColumnName = item.Key }));
                sets.Add(GetFieldNameString(item.Key) + " = " + name);
            }
            var where = GetWhereString(tableSchema, dataTable.TableName, queryInfo, parameters);
            using var command = CreateCommand();
            BuildCommand(command, $"UPDATE {GetTableNameString(dataTable.TableName, tableSchema)} SET {string.Join(",", sets)} WHERE {where}", parameters);
            return await command.ForguncyExecuteNonQueryAsync(Logs);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    /// <summary>The host's cache of table schemas read from a database; plain, per process.</summary>
    public static class TableDataCache
    {
        private static readonly Dictionary<string, DataTable> Cache = new Dictionary<string, DataTable>();

        private static string Key(string connectionString, string tableName, string tableSchema, string kind) => $"{connectionString}|{tableSchema}|{tableName}|{kind}";

        public static DataTable GetCachedSchema(string connectionString, string tableName, string tableSchema, string kind) =>
            Cache.TryGetValue(Key(connectionString, tableName, tableSchema, kind), out var schema) ? schema : null;

        public static void SetCachedSchema(string connectionString, string tableName, string tableSchema, string kind, DataTable schema) =>
            Cache[Key(connectionString, tableName, tableSchema, kind)] = schema;

        public static void TableRemoved(string connectionString, string tableName, string tableSchema)
        {
            foreach (var key in Cache.Keys.Where(k => k.StartsWith($"{connectionString}|{tableSchema}|{tableName}|")).ToList()) Cache.Remove(key);
        }
    }

    /// <summary>The host's cache of user-chosen row-version columns; plain, per process.</summary>
    public static class TableRowVersionColumnCache
    {
        private static readonly Dictionary<string, string> Cache = new Dictionary<string, string>();

        public static void SetCachedRowVersionColumn(string connectionString, string tableName, string tableSchema, string columnName) =>
            Cache[connectionString + "|" + tableSchema + "|" + tableName] = columnName;

        public static string GetCachedRowVersionColumn(string connectionString, string tableName, string tableSchema) =>
            Cache.TryGetValue(connectionString + "|" + tableSchema + "|" + tableName, out var name) ? name : null;
    }

    public static class DataAccessUtilities
    {
        public static class BuildInPropertyKey
        {
            public const string ForguncyUnique = "ForguncyUnique";
            public const string LinkedDBColumnDefaultValue = "LinkedDBColumnDefaultValue";
        }

        /// <summary>No user has chosen a row-version column here, so null.</summary>
        public static string GetCachedUserRowVersionColumnName(string tableName, string tableSchema, string connectionString, string databaseWrapperType) => null;

        /// <summary>The columns to read back after a change: all the table's columns.</summary>
        public static List<DataColumn> GetQueryColumns(DataTable table, string tableSchema, string connectionString, string databaseWrapperType) =>
            table.Columns.Cast<DataColumn>().ToList();
    }

    /// <summary>The host's ADO.NET calls: the plain call, with its SQL added to the wrapper's log.</summary>
    public static class DbExtensions
    {
        private static void Log(DbCommand command, List<DatabaseHandleResult> logs) =>
            logs?.Add(new DatabaseHandleResult { Sql = command.CommandText });

        public static int ForguncyExecuteNonQuery(this DbCommand command, List<DatabaseHandleResult> logs)
        {
            Log(command, logs);
            return command.ExecuteNonQuery();
        }

        public static Task<int> ForguncyExecuteNonQueryAsync(this DbCommand command, List<DatabaseHandleResult> logs)
        {
            Log(command, logs);
            return command.ExecuteNonQueryAsync();
        }

        public static object ForguncyExecuteScalar(this DbCommand command, List<DatabaseHandleResult> logs)
        {
            Log(command, logs);
            return command.ExecuteScalar();
        }

        public static Task<object> ForguncyExecuteScalarAsync(this DbCommand command, List<DatabaseHandleResult> logs)
        {
            Log(command, logs);
            return command.ExecuteScalarAsync();
        }

        public static Task<DbDataReader> ForguncyExecuteReaderAsync(this DbCommand command, List<DatabaseHandleResult> logs)
        {
            Log(command, logs);
            return command.ExecuteReaderAsync();
        }

        public static int ForguncyFill(this DbDataAdapter adapter, DataTable table, List<DatabaseHandleResult> logs)
        {
            Log(adapter.SelectCommand, logs);
            return adapter.Fill(table);
        }

        public static DataTable ForguncyFillSchema(this DbDataAdapter adapter, DataTable table, SchemaType schemaType, List<DatabaseHandleResult> logs)
        {
            Log(adapter.SelectCommand, logs);
            return adapter.FillSchema(table, schemaType);
        }
    }

    public static class DbCommonHelper
    {
        public static bool CreateForEFCore { get; set; }

        public static bool IsEmpty(this object value) => value == null || value == DBNull.Value || value as string == "";

        public static bool IgnoreCaseContains(this IEnumerable<string> names, string name) =>
            names.Contains(name, StringComparer.OrdinalIgnoreCase);

        /// <summary>A copy of the table whose text columns without a length get the limit.</summary>
        public static DataTable GetAutoFitColumnTable(this DataTable dataTable, int adjustStringColumnToLongText)
        {
            var copy = dataTable.Clone();
            foreach (DataColumn column in copy.Columns)
            {
                if (column.DataType == typeof(string) && column.MaxLength <= 0) column.MaxLength = adjustStringColumnToLongText;
            }
            return copy;
        }

        /// <summary>The name with the first number appended that the set does not hold: ID1, ID2, …</summary>
        public static string GetDefaultName(this string name, ICollection<string> names)
        {
            var i = 1;
            while (names.Contains(name + i)) i++;
            return name + i;
        }

        public static void Insert(this DataColumnCollection columns, int index, DataColumn column)
        {
            columns.Add(column);
            column.SetOrdinal(index);
        }
    }

    /// <summary>The host's column metadata, kept in the column's extended properties.</summary>
    public static class DataColumnExtension
    {
        public static string GetColumnDBType(this DataColumn column) => column.ExtendedProperties["ColumnDBType"] as string;

        /// <summary>Stores the column's database type from an INFORMATION_SCHEMA-like row, e.g. varchar(50).</summary>
        public static void SetColumnDBType(this DataColumn column, DataRow row)
        {
            string Text(string name) => row.Table.Columns.Contains(name) && row[name] != DBNull.Value ? row[name].ToString() : null;
            var type = Text("DATA_TYPE");
            var length = Text("CHARACTER_LENGTH");
            var precision = Text("NUMERIC_PRECISION");
            var scale = Text("NUMERIC_SCALE");
            if (!string.IsNullOrEmpty(length)) type += "(" + (length == "-1" ? "max" : length) + ")";
            else if (!string.IsNullOrEmpty(precision) && precision != "0" && type != null && (type.Contains("decimal") || type.Contains("numeric")))
                type += "(" + precision + (string.IsNullOrEmpty(scale) ? "" : "," + scale) + ")";
            column.ExtendedProperties["ColumnDBType"] = type;
        }

        public static bool GetUnique(this DataColumn column) => column.ExtendedProperties["ForguncyUnique"] as string == "true";

        public static void SetUnique(this DataColumn column, bool unique) => column.ExtendedProperties["ForguncyUnique"] = unique ? "true" : "false";

        public static bool IsColumnSupportChangeLength(this DataColumn column) =>
            column.DataType == typeof(string) && Regex.IsMatch(column.GetColumnDBType() ?? "varchar", "char", RegexOptions.IgnoreCase);

        /// <summary>Sets the length in the column's database type, e.g. varchar(50) to varchar(80).</summary>
        public static void ChangeColumnNameLength(this DataColumn column, string length)
        {
            var type = column.GetColumnDBType() ?? "varchar";
            column.ExtendedProperties["ColumnDBType"] = Regex.Replace(type, @"\(.*\)$", "") + "(" + length + ")";
            if (int.TryParse(length, out var max)) column.MaxLength = max;
        }
    }
}

namespace GrapeCity.Forguncy.Log
{
    using Microsoft.Extensions.Logging;

    /// <summary>The host's log, here written to standard error.</summary>
    public static class Logger
    {
        public static void Exception(Exception exception, string message = null, LogLevel logLevel = LogLevel.Error) =>
            Console.Error.WriteLine($"{logLevel}: {message} {exception.Message}");

        public static void Exception(Exception exception, string message, string source) =>
            Console.Error.WriteLine($"Error: {source} {message} {exception.Message}");

        public static void Warning(string message) => Console.Error.WriteLine("Warning: " + message);

        public static void Trace(string message) { }
    }
}

namespace ForguncyCoreUtilities
{
    public static class SuperConverter
    {
        /// <summary>Converts a value to the type; null and DBNull stay null, and so does a blank text
        /// for any type but string.</summary>
        public static object Convert(object value, Type type)
        {
            if (value == null || value == DBNull.Value || type == null) return null;
            if (value is string blank && string.IsNullOrWhiteSpace(blank) && type != typeof(string)) return null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(value.ToString());
            if (type == typeof(Guid)) return Guid.Parse(value.ToString());
            if (type == typeof(bool) && value is string text && (text == "0" || text == "1")) return text == "1";
            if (type.IsEnum) return Enum.Parse(type, value.ToString(), true);
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static class TypeUtilities
    {
        private static readonly Type[] Integers = { typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong) };
        private static readonly Type[] Decimals = { typeof(float), typeof(double), typeof(decimal) };

        public static bool IsInteger(this Type type) => Integers.Contains(type);
        public static bool IsDecimal(this Type type) => Decimals.Contains(type);
        public static bool IsNumber(this Type type) => type.IsInteger() || type.IsDecimal();
        public static bool IsDateTime(this Type type) => type == typeof(DateTime) || type == typeof(DateTimeOffset);
        public static bool IsTimeSpan(this Type type) => type == typeof(TimeSpan);
        public static bool IsBool(this Type type) => type == typeof(bool);
    }
}

namespace Forguncy
{
    public class DBTableInfo
    {
        public string Name { get; set; }
        public string Schema { get; set; }
        public string DBType { get; set; }
    }

    public class DBViewInfo : DBTableInfo
    {
        public bool IsUpdatable { get; set; }
        public string CreateViewSql { get; set; }
    }

    public class DBFkInfo
    {
        public string ConstraintName { get; set; }
        public string FKTable { get; set; }
        public string FKColumn { get; set; }
        public string PKTable { get; set; }
        public string PKColumn { get; set; }
    }
}

namespace Forguncy.Log.Abstractions
{
    // The host's logging namespace, opened by the wrappers' using lines.
    internal static class NamespaceAnchor { }
}

namespace GrapeCity.Forguncy.Apis
{
    // The host's API namespace, opened by the wrappers' using lines.
    internal static class NamespaceAnchor { }
}

namespace GrapeCity.Forguncy.ServerApi
{
    // The host's server API namespace, opened by the wrappers' using lines.
    internal static class NamespaceAnchor { }
}
