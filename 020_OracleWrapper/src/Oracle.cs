/*
 * Adapts an Oracle database to the host's data-wrapper contracts, running every query, insert and
 * DDL statement on one OracleConnection that the constructor opens, and joining them to the
 * transaction held in _transaction while one is open. Metadata comes from the USER_* dictionary
 * views, so tables, views, constraints and procedures are those of the connected user, and an
 * empty schema argument is replaced by the session schema through EnsureTableSchema.
 * GetTableDefine builds a column shape from a zero-row select and then adds nullability, keys,
 * uniqueness, defaults and type details to it. Schema-changing methods build SQL through
 * SqlBuilder, run it through ExecuteNonQueryCommand and then refresh the schema cache. Types are
 * mapped both ways: column type names become OracleDbType values for parameters, and
 * provider-specific Oracle values are turned back into CLR values for results.
 */
using Forguncy;
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.Log;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

using Microsoft.Extensions.Logging;

using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace OracleWrapper
{
    /// <summary>
    /// Oracle数据包装器
    /// </summary>
    [Icon("pack://application:,,,/OracleWrapper;component/Resources/Icon.png")]
    [Designer("OracleWrapperDesigner.OracleWrapperDesigner, OracleWrapperDesigner")]
    public class Oracle : DataWrapperBase, IDataBaseWrapper, IDisposable, ISupportLog, ITableBasicEditable,
       ITableSchemaEditable, ITableExtensionMethod, IUTSupport, IAutoIDGeneratorDataBaseHelper
    {
        /// <summary>
        /// The one connection that every command of this instance uses. The constructor opens it.
        /// It stays null when the connection string was empty, and Dispose sets it back to null.
        /// </summary>
        private OracleConnection _oracleConnection;

        /// <summary>
        /// The current transaction, or null when none is open. CreateCommand, InsertRowAsync,
        /// AddDefaultValue and ExecuteNonQueryCommand pass it to each command they build, so after
        /// BeginTransaction their statements run inside it until CommitTransaction clears it.
        /// </summary>
        private OracleTransaction _transaction;

        private const string _concurrenceControlColumnName = "FGC_Rowversion";
        /// <summary>
        /// The column that CreateTable puts an index on when the options ask for an update-help
        /// column.
        /// </summary>
        private const string _updateHelpColumnName = "FGC_UpdateHelp";

        /// <summary>
        /// SQL predicate for rows of USER_TAB_COLUMNS or USER_TAB_COLS. It leaves out the listed
        /// Oracle types and every column whose type has an owner, which are user-defined object
        /// types. It is spliced into the table list, the valid-column query and
        /// GetValidateColumnNamesSQL, so columns of these types never show up in generated schemas
        /// or select lists.
        /// </summary>
        public const string DATATYPEFILTERCLAUSE =
            "DATA_TYPE NOT IN ('BINARY_FLOAT','BINARY_DOUBLE','MLSLABEL','LONG','INTERVAL YEAR(2) TO MONTH') AND DATA_TYPE_OWNER IS NULL";

        /// <summary>
        /// Returning true makes AddTable look up each column's database type and pass it to
        /// InsertRowAsync as typeDic.
        /// </summary>
        protected override bool SettingParameterTypeWhenUpdate => true;


        /// <summary>
        /// Maps Oracle type names that either don't match an OracleDbType member name or must bind
        /// as another type. CreateDBDbParameter checks this table before it tries to parse the name
        /// as an enum member. For example, CLOB and NCLOB bind as NVarchar2, and NUMBER binds as
        /// Decimal.
        /// </summary>
        private static readonly Dictionary<string, OracleDbType> _specialDataTypeMappingDict = new()
        {
            { "DATE", OracleDbType.Date },
            { "TIMESTAMP WITH LOCAL TIME ZONE", OracleDbType.TimeStampLTZ },
            { "TIMESTAMP WITH TIME ZONE", OracleDbType.TimeStampTZ },
            { "INTERVAL DAY TO SECOND", OracleDbType.IntervalDS },
            { "CLOB", OracleDbType.NVarchar2 },
            { "NCLOB", OracleDbType.NVarchar2 },
            { "NUMBER", OracleDbType.Decimal },
        };

        public Oracle(string connectionStr)
            : base(connectionStr, new Guid("cbdb540e-ded5-415e-b8cd-5b1dba43a89e"))
        {
            // With an empty string, no connection is created and _owner stays "". Any later call
            // that needs _oracleConnection would then fail.
            if (string.IsNullOrEmpty(connectionStr))
            {
                return;
            }

            // 加载用户信息
            _oracleConnection = CreateConnection(connectionStr) as OracleConnection;
            // The connection must be open before GetCurrentSchema runs, because that method
            // queries through FillData.
            _oracleConnection?.Open();
            GetCurrentSchema();
        }

        /// <summary>
        /// Passes the string through PreHandleConnectionString first, so every connection made here
        /// gets the same pooling setting.
        /// </summary>
        public override DbConnection CreateConnection(string connectionStr)
        {
            connectionStr = PreHandleConnectionString(connectionStr);
            return new OracleConnection(connectionStr);
        }

        /// <summary>
        /// The session's current schema. EnsureTableSchema returns it whenever a schema argument is
        /// empty. It stays "" unless the schema query returns exactly one row.
        /// </summary>
        private string _owner = "";
        private void GetCurrentSchema()
        {
            // SYS_CONTEXT('USERENV','CURRENT_SCHEMA') gives the session's default schema for
            // unqualified names, which is not always the same as the login user.
            string currentSchemaCmd = "SELECT SYS_CONTEXT('USERENV','CURRENT_SCHEMA') FROM DUAL";
            DataTable tb = FillData(currentSchemaCmd);
            if (tb.Rows.Count == 1)
            {
                _owner = tb.Rows[0][0].ToString();
            }
        }

        /// <summary>
        /// 处理连接字符串, 此处主要用于处理连接池
        /// </summary>
        /// <param name="connectionStr"></param>
        /// <returns></returns>
        private static string PreHandleConnectionString(string connectionStr)
        {
            //连接代码写入配置表时，会将字符串中Unicode编码之后的'去掉，导致无法连接oracle数据库
            if (connectionStr.Contains("Unicode=True"))
            {
                // Example: "Data Source=db;Unicode=True;User Id=u" becomes "Data Source=db;;User
                // Id=u". The empty segment left behind stays in the string.
                connectionStr = connectionStr.Replace("Unicode=True", "");
            }

            // This is appended every time, so each connection turns off ODP.NET metadata pooling.
            // The result always ends in ";Metadata Pooling=false;", even if the key was already
            // present.
            connectionStr += ";Metadata Pooling=false;";
            return connectionStr;
        }

        /// <summary>
        /// Casts the int to OracleDbType and returns the CLR type used for values of that parameter
        /// type. Any type without a case here falls through to the base class mapping.
        /// </summary>
        protected override Type GetDotNetTypeByParamType(int paramType)
        {
            switch ((OracleDbType)paramType)
            {
                case OracleDbType.BFile: return typeof(byte[]);
                case OracleDbType.Blob: return typeof(byte[]);
                case OracleDbType.Byte: return typeof(byte);
                case OracleDbType.Char: return typeof(string);
                case OracleDbType.Clob: return typeof(string);
                case OracleDbType.Date: return typeof(DateTime);
                case OracleDbType.Decimal: return typeof(decimal);
                case OracleDbType.Double: return typeof(double);
                case OracleDbType.Long: return typeof(long);
                case OracleDbType.LongRaw: return typeof(long);
                case OracleDbType.Int16: return typeof(short);
                case OracleDbType.Int32: return typeof(int);
                case OracleDbType.Int64: return typeof(long);
                case OracleDbType.NClob: return typeof(string);
                case OracleDbType.NChar: return typeof(string);
                case OracleDbType.NVarchar2: return typeof(string);
                case OracleDbType.Single: return typeof(float);
                case OracleDbType.TimeStamp: return typeof(DateTime);
                case OracleDbType.TimeStampLTZ: return typeof(DateTime);
                case OracleDbType.TimeStampTZ: return typeof(DateTime);
                case OracleDbType.Varchar2: return typeof(string);
                case OracleDbType.Boolean: return typeof(bool);
                default: return base.GetDotNetTypeByParamType(paramType);
            }
        }

        public int DefaultMaxColumnLength
        {
            get
            {
                return 500;
            }
        }

        public IDictionary<string, string> CommonlyUsedStatements
        {
            get
            {
                // Copies the shared base statements and adds Oracle-flavoured templates for
                // SELECT, CREATE TABLE, ADD COLUMN and CREATE INDEX.
                var dict = new Dictionary<string, string>(DataWrapperBase.BaseCommonlyStatements)
                {
                        {"SELECT", @"SELECT column1, column2 ... FROM table_name WHERE [condition] [FETCH FIRST number ROWS ONLY]" },
                        {"CREATE TABLE", @"CREATE TABLE table_name (
  id INT NOT NULL PRIMARY KEY ,
  created_time DATE NOT NULL,
  modified_time DATE NOT NULL
)"},
                        { "ADD COLUMN", @"ALTER TABLE table_name ADD(column_name datatype)" },
                        { "CREATE INDEX", @"CREATE INDEX index_name ON table_name(column1 ...)" }
                };

                // Oracle SQL has no SHOW INDEXES statement, so that entry is dropped.
                dict.Remove("SHOW INDEXES");
                // Builds a new dictionary in which each template has all trailing semicolons
                // trimmed. For example, a value ending in "t;;" becomes "t".
                return dict.Select(item => new KeyValuePair<string, string>(item.Key, item.Value.TrimEnd(';'))).ToDictionary(item => item.Key, item => item.Value);
            }
        }

        public IFormulaSqlTranslator GetTranslator()
        {
            // Constructs an OracleTranslator against the shared SqlTranslatorContext, then returns
            // that context cast to IFormulaSqlTranslator. If the context does not implement that
            // interface, the as-cast returns null.
            new OracleTranslator(SqlTranslatorContext);
            return SqlTranslatorContext as IFormulaSqlTranslator;
        }

        /// <summary>
        /// Returns an empty list: no schemas are listed, and work defaults to the session schema
        /// instead.
        /// </summary>
        public List<string> EnumerateDataSchemas()
        {
            return new List<string>();
        }

        public DbConnectionStringBuilder CreateConnectionStringBuilder(string connectionStr)
        {
            // Applies the same pre-handling as CreateConnection, then removes the appended
            // Metadata Pooling key. The builder therefore holds the caller's settings, minus any
            // Unicode=True.
            connectionStr = PreHandleConnectionString(connectionStr);
            DbConnectionStringBuilder builder = new OracleConnectionStringBuilder(connectionStr);
            builder.Remove("Metadata Pooling");

            return builder;
        }

        /// <summary>
        /// Returns an empty schema, which EnsureTableSchema turns into _owner wherever it is used.
        /// </summary>
        public string GetDefaultTableSchema()
        {
            return "";
        }

        public override DbCommand CreateCommand()
        {
            // Binds each command to the shared connection and the current transaction, which is
            // null when no transaction is open.
            return _oracleConnection.CreateCommandEx(_transaction);
        }

        public override DbConnection GetConnection()
        {
            return _oracleConnection;
        }

        public override List<FgcRelationInfo> GetRelationTable()
        {
            // Lists foreign keys, meaning constraint type 'R' in USER_CONSTRAINTS. Each
            // referencing column from USER_CONS_COLUMNS is joined to the columns of the constraint
            // it points at. The schema and update-rule columns are returned as NULL, so
            // ConvertToDbRelationInfo gets the same column set other wrappers produce.
            string fkCmdStr = @"SELECT 
                            F.TABLE_NAME AS ""FKTable"" , 
                            F.COLUMN_NAME AS ""FKColumn"" ,
                            NULL AS ""FK_TABLE_SCHEMA"" ,
                            C.CONSTRAINT_NAME AS ""ConstraintName"",
                            NULL AS ""FK_NAME_SCHEMA"" ,
                            C.delete_rule AS ""DELETE_RULE"",
                            NULL AS ""UPDATE_RULE"" ,
                            P.TABLE_NAME AS ""PKTable"" , 
                            P.COLUMN_NAME AS ""PKColumn"",
                            NULL AS ""PK_TABLE_SCHEMA""
                            FROM USER_CONS_COLUMNS F INNER JOIN USER_CONSTRAINTS C ON C.CONSTRAINT_NAME = F.CONSTRAINT_NAME
                            INNER JOIN USER_CONS_COLUMNS P ON C.R_CONSTRAINT_NAME = P.CONSTRAINT_NAME
                            WHERE C.CONSTRAINT_TYPE = 'R'";

            DataTable fkTable = new DataTable();
            // Runs with empty schema and table names and no parameters, because the query itself
            // already limits the rows to the current user's constraints.
            fkTable = FillTable(fkTable, string.Empty, string.Empty, null, fkCmdStr);
            List<FgcRelationInfo> fkInfoList = ConvertToDbRelationInfo(fkTable);
            return fkInfoList;
        }
        
        /// <summary>
        /// Reads the result into a DataTable whose columns are all typed object, so each value
        /// keeps the type the reader gave it. Before reading, the SQL text and parameters go
        /// through ConvertSqlStringAndParameters and BuildCommand. A failure is logged with the
        /// original command text and then rethrown.
        /// </summary>
        public override async Task<DataTable> FillTableAsync(string commandText, IEnumerable<DbParameter> parameters)
        {
            DataTable? table = new DataTable();

            await using var command = this.CreateCommand();
            (string statement, IEnumerable<DbParameter>? parameter) = this.ConvertSqlStringAndParameters(commandText, parameters);
            this.BuildCommand(command, statement, parameter);

            try
            {
                var reader = await command.ForguncyExecuteReaderAsync(this.Logs);
                // The result is treated as an OracleDataReader so that OracleDecimal values can be
                // read. The loop below dereferences it without a null check.
                await using OracleDataReader? oracleDataReader = reader as OracleDataReader;
                for (int i = 0; i < oracleDataReader!.FieldCount; i++)
                {
                    string columnName = oracleDataReader.GetName(i);
                    // Duplicate column names, such as two columns aliased ID in a join, produce a
                    // single DataTable column. The later value in each row overwrites the earlier
                    // one.
                    if (!table.Columns.Contains(columnName))
                    {
                        table.Columns.Add(oracleDataReader.GetName(i), typeof(object));
                    }
                }

                while (await oracleDataReader.ReadAsync())
                {
                    DataRow dr = table.NewRow();
                    for (int i = 0; i < oracleDataReader.FieldCount; i++)
                    {
                        string columnName = oracleDataReader.GetName(i);
                        // Non-null byte[] fields (BLOB, RAW) are copied as byte arrays.
                        if (!oracleDataReader.IsDBNull(i) && oracleDataReader.GetFieldType(i) == typeof(byte[]))
                        {
                            dr[columnName] = oracleDataReader.GetFieldValue<byte[]>(i);
                        }
                        else if (!oracleDataReader.IsDBNull(i) && oracleDataReader.GetFieldType(i) == typeof(decimal))
                        {
                            // Oracle NUMBER can carry up to 38 significant digits, while .NET
                            // decimal holds only about 28. OracleDecimal.Value throws
                            // OverflowException when the value doesn't fit. Rounding to 28 digits
                            // first keeps values such as 1/3 computed to 38 digits readable.
                            var decimalValue = oracleDataReader.GetOracleDecimal(i);
                            dr[columnName] = SetPrecisionTo28(decimalValue).Value;
                        }
                        else
                        {
                            // Every other column, including DBNull, is stored exactly as GetValue
                            // returns it.
                            dr[columnName] = oracleDataReader.GetValue(i);
                        }
                    }

                    table.Rows.Add(dr);
                }
            }
            catch (Exception e)
            {
                Logger.Exception(e, commandText, nameof(this.FillTableAsync));
                throw;
            }
            
            return table;
        }

        /// <summary>
        /// 将 decimal 精度设置为 28
        /// </summary>
        /// <returns>返回精度为 28 的 decimal 值</returns>
        public static OracleDecimal SetPrecisionTo28(OracleDecimal input)
        {
            // A null OracleDecimal is returned unchanged. SetPrecision is only applied to real
            // values, and it rounds to 28 significant digits.
            if (!input.IsNull)
            {
                return OracleDecimal.SetPrecision(input, 28);
            }

            return input;
        }

        public override DbDataAdapter CreateAdapter(DbCommand cmd)
        {
            // The command must be an OracleCommand. Any other type reaches the OracleDataAdapter
            // constructor as null.
            return new OracleDataAdapter(cmd as OracleCommand);
        }

        public override string EnsureTableSchema(string tableSchema)
        {
            // Null or empty schemas fall back to the session schema read in the constructor. Any
            // other value is returned unchanged.
            if (string.IsNullOrEmpty(tableSchema))
            {
                return _owner;
            }

            return tableSchema;
        }

        #region GetInfo

        public List<DBTableInfo> GetDBAllTableInfo(string tableSchema = "", string tableName = "")
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable tables = GetAllTables(tableSchema, tableName);
            List<DBTableInfo> tableInfoList = new List<DBTableInfo>();
            foreach (DataRow dr in tables.Rows)
            {
                // The schema is always reported as "", since everything listed comes from
                // USER_TABLES of the current user.
                tableInfoList.Add(new DBTableInfo() { Name = dr["TABLE_NAME"] as string, DBType = DatabaseWrapperType, Schema = "" });
            }

            return tableInfoList;
        }

        public List<DBViewInfo> GetDBAllViewInfo(string tableSchema = "", string viewName = "")
        {
            tableSchema = EnsureTableSchema(tableSchema);
            var viewInfo = new List<DBViewInfo>();
            var tables = GetAllViews(tableSchema, viewName);
            foreach (DataRow dr in tables.Rows)
            {
                // IsUpdatable is true only when USER_VIEWS exposes a READ_ONLY column and that
                // row's value is "N". Without that column, every view is reported as not
                // updatable.
                var hasReadOnly = tables.Columns.Contains("READ_ONLY");
                viewInfo.Add(new DBViewInfo()
                {
                    Name = dr["VIEW_NAME"] as string,
                    Schema = "",
                    DBType = DatabaseWrapperType,
                    IsUpdatable = hasReadOnly ? Equals(dr["READ_ONLY"], "N") : false
                });
            }

            return viewInfo;
        }

        public override DataTable GetTableDefine(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // The column list comes first: it keeps only supported, non-hidden columns, and both
            // the select shape and the NOT NULL flags are derived from it.
            DataTable supportColumn = GetValidColumn(tableSchema, tableName);
            // Gives a DataTable with the right columns and CLR types but no rows.
            DataTable schema = GetTableBaseSchema(tableSchema, tableName, supportColumn);
            // The table name has to be set here, because AddPrimaryKey, AddUnique and
            // AddDefaultValueAndColumnType all read schema.TableName for their dictionary queries.
            schema.TableName = tableName;

            AddRequired(schema, supportColumn);
            AddPrimaryKey(schema, tableSchema);
            AddUnique(tableSchema, schema);
            AddDefaultValueAndColumnType(schema, tableSchema);

            return schema;
        }

        /// <summary>
        /// 是否存在此表
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override bool IsTableExist(string tableSchema, string tableName)
        {
            // Relies on GetAllTables, so the match is exact and case-sensitive against
            // USER_TABLES. A table created unquoted as orders is stored as ORDERS and is only
            // found under that name.
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable dt = GetAllTables(tableSchema, tableName);
            return dt != null && dt.Rows.Count > 0;
        }

        /// <summary>
        /// 是否存在此视图
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public bool IsViewExist(string tableSchema, string viewName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable dt = GetAllViews(tableSchema, viewName);
            // A view counts as existing when USER_VIEWS has a row with exactly this name.
            return dt != null && dt.Rows.Count > 0;
        }

        public override DbParameter CreateDBDbParameter(string name, object value, ForguncyDataAccess.ColumnInfo columnInfo)
        {
            // Starts from the type the provider infers from the value. The column's declared type
            // then overrides it in the steps below.
            var par = new OracleParameter(name, value);
            var dataType = columnInfo.DataType;

            // With no declared type, a bool value binds as Decimal instead of Boolean.
            if (dataType == null && par.OracleDbType == OracleDbType.Boolean)
            {
                par.OracleDbType = OracleDbType.Decimal;
                return par;
            }

            if (dataType != null)
            {
                // Removes whatever _dataTypeFilterRegex matches from the type name before the
                // lookups below.
                dataType = _dataTypeFilterRegex.Replace(dataType, string.Empty);
            }

            // Special names take priority. For example, DATE binds as OracleDbType.Date and
            // TIMESTAMP WITH TIME ZONE as TimeStampTZ.
            if (dataType != null && _specialDataTypeMappingDict.TryGetValue(dataType, out var type))
            {
                par.OracleDbType = type;
                return par;
            }

            // Otherwise the name is parsed case-insensitively as an enum member, so VARCHAR2
            // becomes OracleDbType.Varchar2. A null or unknown name leaves the inferred type as it
            // was.
            if (Enum.TryParse(dataType, true, out type))
            {
                par.OracleDbType = type;
            }

            return par;
        }

        /// <summary>
        /// Lists the current user's permanent tables; the tableSchema argument takes no part in the
        /// query.
        /// </summary>
        private DataTable GetAllTables(string tableSchema = "", string tableName = "")
        {
            // TEMPORARY = 'N' leaves out global temporary tables.
            string query = @"SELECT NULL AS TABLE_SCHEMA , TABLE_NAME FROM USER_TABLES WHERE TEMPORARY = 'N'";

            List<DbParameter> ps = new List<DbParameter>();
            if (!string.IsNullOrEmpty(tableName))
            {
                // With a name, the query matches that one table exactly through bind variable :p1.
                query += " AND TABLE_NAME=:p1 ";
                ps.Add(new OracleParameter(":p1", tableName));
            }
            else
            {
                // Without a name, only tables that have at least one column passing
                // DATATYPEFILTERCLAUSE are listed.
                query += $" AND TABLE_NAME IN (SELECT DISTINCT TABLE_NAME FROM USER_TAB_COLUMNS WHERE {DATATYPEFILTERCLAUSE})";
            }

            return FillData(query, null, ps);
        }

        private DataTable GetValidColumn(string tableSchema, string tableName)
        {
            DataTable supportColumn;
            // USER_TAB_COLS also lists hidden and virtual helper columns, so hidden_column = 'NO'
            // drops them. Ordering by column_id keeps the table's own column order.
            string cmd = $@"select * from user_tab_cols where table_name = :p0 and {DATATYPEFILTERCLAUSE} and hidden_column = 'NO' order by column_id";
            List<DbParameter> ps = new List<DbParameter>();
            ps.Add(new OracleParameter(":p0", tableName));
            supportColumn = FillData(cmd, null, ps);
            return supportColumn;
        }

        private DataTable GetTableBaseSchema(string tableSchema, string tableName, DataTable validateColumns)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // The condition rownum < 0 is never true, so the select returns only column metadata.
            // The column list is limited to the valid columns found earlier.
            string cmd = $@"select {GetValideColumnSql(validateColumns)} from {OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} where rownum < 0";
            DataTable schema;
            schema = FillData(cmd);

            return schema;
        }

        /// <summary>
        /// Joins the quoted names of the valid columns with commas; for rows ID and NAME, that
        /// gives the two wrapped names separated by a comma. With no rows, or no COLUMN_NAME
        /// column, it returns "*".
        /// </summary>
        private string GetValideColumnSql(DataTable dt)
        {
            StringBuilder sql = new StringBuilder();
            if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("COLUMN_NAME"))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    sql.Append(OracleDBUtilities.Instance.GetObjectNameWithSeparator(dr["COLUMN_NAME"].ToString()));
                    sql.Append(",");
                }
            }
            else
            {
                sql.Append("*");
            }

            return sql.ToString().TrimEnd(',');
        }
        private void AddRequired(DataTable schema, DataTable supportColumn)
        {
            foreach (DataColumn column in schema.Columns)
            {
                // Matching is by exact, case-sensitive column name. A column is marked NOT NULL
                // when its dictionary row has NULLABLE = 'N'.
                bool any = supportColumn.AsEnumerable().Any(row =>
                    column.ColumnName == row.Field<string>("COLUMN_NAME") && "N" == row.Field<string>("NULLABLE"));
                if (any)
                {
                    column.AllowDBNull = false;
                }
            }
        }

        /// <summary>
        /// Oracle主键是一种约束，不会在UserTab中有字段显示，需要进行额外处理
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="tableSchema"></param>
        private void AddPrimaryKey(DataTable schema, string tableSchema)
        {
            // Primary keys are read from the constraint dictionary for this table. The DataTable
            // filled by the zero-row select may not carry them.
            DataTable allPrimary = GetAllSpecificConstraint(OracleWrapperConstraintType.PrimaryKey, tableSchema, schema.TableName, null);
            List<DataColumn> listKeyColumn = new List<DataColumn>();

            List<string> keyColumnNames = allPrimary.AsEnumerable().Select(a => a.Field<string>("COLUMN_NAME")).ToList();

            foreach (DataColumn column in schema.Columns)
            {
                // Column names are compared case-insensitively, after upper-casing both sides.
                if (keyColumnNames.Any(a => { return column.ColumnName.ToUpper() == a.ToUpper(); }))
                {
                    listKeyColumn.Add(column);
                }
            }

            // Any key columns the DataTable already had are kept and added after the dictionary
            // ones, without duplicates.
            foreach (var column in schema.PrimaryKey)
            {
                if (!listKeyColumn.Any(a => { return a.ColumnName == column.ColumnName; }))
                {
                    listKeyColumn.Add(column);
                }
            }

            // The merged list becomes the table's primary key. If neither source has key columns,
            // this is an empty array.
            schema.PrimaryKey = listKeyColumn.ToArray();
        }

        /// <summary>
        /// 添加唯一键信息
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="schema"></param>
        private void AddUnique(string tableSchema, DataTable schema)
        {
            // One query returns every unique-constraint column of the table. The loop below then
            // checks each column against it case-insensitively.
            DataTable allUnique = GetAllSpecificConstraint(OracleWrapperConstraintType.Unique, tableSchema, schema.TableName, null);

            foreach (DataColumn column in schema.Columns)
            {
                if (allUnique.AsEnumerable().Any(row => row.Field<string>("COLUMN_NAME")?.ToLower() == column.ColumnName.ToLower()))
                {
                    column.ExtendedProperties["ForguncyUnique"] = "true";
                }
                else if (column.Unique)
                {
                    // Columns the DataTable already marks as Unique are flagged too, even if they
                    // have no unique constraint in the dictionary.
                    column.ExtendedProperties["ForguncyUnique"] = "true";
                }
            }
        }


        /// <summary>
        /// Builds a filtered query over the user's constraints and their columns. Each filter and
        /// its bind variable (:p0 for type, :p1 for table, :p2 for column, :p3 for owner) is added
        /// only when its argument is present. With OracleWrapperConstraintType.All, the type is
        /// null and constraints of every type are returned.
        /// </summary>
        private DataTable GetAllSpecificConstraint(OracleWrapperConstraintType constraintType, string tableSchema, string tableName, string columnName)
        {
            var type = GetConstraintTypeString(constraintType);
            string tableNameCondition = string.Empty;
            string columnCondition = string.Empty;
            string typeCondition = string.Empty;
            string tableSchemaCondition = string.Empty;
            string listUserTableCondition = string.Empty;
            string schema = EnsureTableSchema(tableSchema);
            List<DbParameter> ps = new List<DbParameter>();
            if (!string.IsNullOrEmpty(type))
            {
                typeCondition = " and c.constraint_type = :p0 ";
                ps.Add(new OracleParameter(":p0", type));
            }

            if (!string.IsNullOrEmpty(tableName))
            {
                tableNameCondition = " AND c.table_name = :p1 ";
                ps.Add(new OracleParameter(":p1", tableName));
            }

            if (!string.IsNullOrEmpty(columnName))
            {
                columnCondition = " AND cc.column_name = :p2 ";
                ps.Add(new OracleParameter(":p2", columnName));
            }

            // After EnsureTableSchema the schema is usually _owner, so the owner filter applies in
            // most calls.
            if (!string.IsNullOrEmpty(schema))
            {
                tableSchemaCondition = $" AND c.owner = :p3 ";
                ps.Add(new OracleParameter(":p3", schema));
                if (string.IsNullOrEmpty(tableName))
                {
                    // This text is placed before WHERE, so its leading AND extends the join's ON
                    // clause. The result is that only constraints on the user's own tables are
                    // joined when no table name is given.
                    listUserTableCondition = $" AND cc.table_name in (select table_name from  user_tables ) ";
                }
            }

            // "WHERE 1=1" lets every optional condition start with AND.
            string queryText = $@"SELECT cc.* FROM user_constraints c 
                   INNER JOIN user_cons_columns cc ON(c.owner = cc.owner AND c.table_name=cc.table_name AND c.constraint_name = cc.constraint_name) 
                   {listUserTableCondition} WHERE 1=1 {typeCondition}{tableNameCondition}{columnCondition}{tableSchemaCondition}";
            return FillData(queryText, null, ps);
        }

        private string GetConstraintTypeString(OracleWrapperConstraintType type)
        {
            switch (type)
            {
                // Constraint type codes from USER_CONSTRAINTS: P is primary key and U is unique.
                // Anything else returns null, which means no type filter.
                case OracleWrapperConstraintType.PrimaryKey: return "P";
                case OracleWrapperConstraintType.Unique: return "U";
                default: return null;
            }
        }

        private void AddDefaultValueAndColumnType(DataTable schema, string tableSchema)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            List<DbParameter> ps = new List<DbParameter>();
            // One query reads default, type, scale, precision and character length for every
            // column of the table. CHARACTER_LENGTH starts empty and is filled in later by
            // AddColumnType.
            string queryText = @"Select COLUMN_NAME, DATA_DEFAULT, DATA_TYPE,'' AS CHARACTER_LENGTH,DATA_SCALE as NUMERIC_SCALE,DATA_PRECISION as NUMERIC_PRECISION , CHAR_LENGTH from USER_TAB_COLUMNS where TABLE_NAME = :p0";
            ps.Add(new OracleParameter(":p0", schema.TableName));
            DataTable allDefaultValue = FillData(queryText, null, ps);
            foreach (DataColumn column in schema.Columns)
            {
                // The row is found by exact column name. Columns that have no dictionary row keep
                // their defaults and types unchanged.
                DataRow dr = allDefaultValue.AsEnumerable().FirstOrDefault(r => r.Field<string>("COLUMN_NAME") == column.ColumnName);
                if (dr != null)
                {
                    AddDefaultValue(column, dr["DATA_DEFAULT"]);
                    AddColumnType(column, dr);
                }

                // float会丢失精度，统一使用decimal
                if (column.DataType == typeof(float))
                {
                    // Float columns are widened to decimal. This runs after the type details
                    // above, and it runs even for columns that had no dictionary row.
                    column.DataType = typeof(decimal);
                }
            }
        }

        private void AddDefaultValue(DataColumn column, object defaultValue)
        {
            try
            {
                // DATA_DEFAULT holds the default as SQL expression text. DBNull means the column
                // has no default, and it is stored as DBNull.
                if (defaultValue != null && defaultValue != System.DBNull.Value)
                {
                    //Oracle DefaultValue是字符串，而DataColumn的DefaultValue是System.DateTime类型，需要进行转换
                    if ((column.DataType == typeof(DateTime) || column.DataType == typeof(TimeSpan)))
                    {
                        // For date and interval columns, the expression is evaluated on the server
                        // in the current transaction. For example, SYSDATE becomes the current
                        // date value.
                        using var command = _oracleConnection.CreateCommandEx(_transaction);
                        try
                        {
                            command.CommandText = $"SELECT {defaultValue} FROM DUAL";
                            defaultValue = command.ForguncyExecuteScalar(this.Logs);
                        }
                        catch (Exception e)
                        {
                            // The error is logged here with the SELECT text. The rethrow then
                            // reaches the outer catch, which logs it again as a warning.
                            Logger.Exception(e, command.CommandText, "AddDefaultValue");
                            throw;
                        }
                    }
                    else if (defaultValue is string defaultStr)
                    {
                        // Text defaults are turned into their display form by
                        // GetDefaultValueShowStr.
                        defaultValue = OracleDBUtilities.Instance.GetDefaultValueShowStr(defaultStr);
                    }
                }

                // The processed default is stored raw in the extended properties. DefaultValue
                // gets the same value converted to the column's CLR type.
                column.ExtendedProperties["LinkedDBColumnDefaultValue"] = defaultValue;
                column.DefaultValue = SuperConverter.Convert(defaultValue, column.DataType);
            }
            catch (Exception ex)
            {
                // Any failure only becomes a warning. The column is left without a default, and
                // the rest of GetTableDefine carries on.
                Logger.Exception(ex, "AddDefaultValue", LogLevel.Warning);
            }
        }

        /// <summary>
        /// Fills the length, precision and scale fields of the dictionary row to suit the Oracle
        /// type, then hands the row to SetColumnDBType. Finally, NUMBER columns are given a host
        /// data type based on their scale.
        /// </summary>
        private void AddColumnType(DataColumn column, DataRow dr)
        {
            object objType = dr["DATA_TYPE"];
            if (objType != null && objType != System.DBNull.Value)
            {
                // The character length starts as CHAR_LENGTH. It is blanked below for types where
                // a length means nothing.
                dr["CHARACTER_LENGTH"] = dr["CHAR_LENGTH"];
                // Numeric, LOB, file, row-id and date types report no character length.
                if (objType.ToString() == "NUMBER" || objType.ToString() == "CLOB" || objType.ToString() == "ROWID" || objType.ToString() == "DATE"
                    || objType.ToString() == "FLOAT" || objType.ToString() == "BFILE" || objType.ToString() == "NCLOB" || objType.ToString() == "BLOB" || objType.ToString() == "UROWID")
                {
                    dr["CHARACTER_LENGTH"] = "";
                }
                else if (objType.ToString().StartsWith("INTERVAL ") || OracleDBUtilities.Instance.IsTimeStampColumnType(objType.ToString()))
                {
                    // INTERVAL and timestamp types drop both the character length and the numeric
                    // precision and scale.
                    dr["CHARACTER_LENGTH"] = "";
                    dr["NUMERIC_PRECISION"] = System.DBNull.Value;
                    dr["NUMERIC_SCALE"] = System.DBNull.Value;
                }
            }

            column.SetColumnDBType(dr);
            // This reads the extended properties that SetColumnDBType filled from the row.
            if (column.ExtendedProperties["LinkedDBColumnType"].ToString() == "NUMBER")
            {
                // A NUMBER with no recorded scale, as with a bare NUMBER declaration, is treated
                // as decimal.
                if (column.ExtendedProperties["LinkedDBColumnNumericScale"] == null)
                {
                    column.ExtendedProperties["ForguncyDataType"] = typeof(decimal);
                }
                else if (column.ExtendedProperties["LinkedDBColumnNumericScale"].ToString() == "0")
                {
                    // A scale of "0", as in NUMBER(10,0), is treated as long. Other scales, such
                    // as NUMBER(10,2), get no host data type from this method.
                    column.ExtendedProperties["ForguncyDataType"] = typeof(long);
                }
            }
        }

        /// <summary>
        /// Lists rows of USER_VIEWS, optionally for one exact view name. tableSchema plays no part
        /// in the query.
        /// </summary>
        private DataTable GetAllViews(string tableSchema = "", string viewName = "")
        {
            string query = "SELECT * FROM USER_VIEWS ";

            List<DbParameter> ps = new List<DbParameter>();

            if (!string.IsNullOrEmpty(viewName))
            {
                query += " WHERE VIEW_NAME =:p0 ";
                ps.Add(new OracleParameter(":p0", viewName));
            }

            return FillData(query, null, ps);
        }

        #endregion

        #region UD

        public override async Task DeleteRowAsync(string tableSchema, string tableName, List<Dictionary<string, object>> query)
        {
            await base.DeleteRowAsync(tableSchema, tableName, query);
        }

        public override async Task InsertRowAsync(string tableSchema, string tableName, Dictionary<string, object> rowValue, Dictionary<string, string> typeDic)
        {
            using OracleCommand command = _oracleConnection.CreateCommandEx(_transaction);
            try
            {
                // The row dictionary is passed to RemoveRowVersionColumn before the SQL is built
                // from it.
                RemoveRowVersionColumn(rowValue);
                tableSchema = EnsureTableSchema(tableSchema);
                // The INSERT text and its parameters are both built from the same rowValue.
                // typeDic supplies column types for the parameters.
                SqlBuilder.InsertValuesSqlBuilder sqlBuilder = new SqlBuilder.InsertValuesSqlBuilder(tableSchema, tableName, rowValue,
                    new SqlBuilder.CreateValuesSqlBuilder(rowValue));
                command.CommandText = sqlBuilder.GetInsertValuesSqlBuilder();
                sqlBuilder.GetInsertValuesParameters(command.Parameters, typeDic);
                // The command carries _transaction, so when InsertRowsAsync or another caller has
                // begun a transaction, this insert is part of it.
                await command.ForguncyExecuteNonQueryAsync(this.Logs);
            }
            catch (Exception e)
            {
                // The failing SQL text is logged, and the exception is rethrown to the caller.
                Logger.Exception(e, command.CommandText, nameof(this.InsertRowAsync));
                throw;
            }
        }

        protected override async Task<string> InsertRowsAsync(string tableSchema, string tableName, List<Dictionary<string, object>> rowValues, Dictionary<string, string> typeDic,
            bool isSwitchIdentitySetting = false, bool isIdentityInsertOn = true)
        {
            // Every row is inserted in one transaction, so a failure in any row rolls back all
            // rows inserted before it.
            BeginTransaction();
            try
            {
                tableSchema = EnsureTableSchema(tableSchema);
                foreach (Dictionary<string, object> item in rowValues)
                {
                    // Each insert is awaited before the next one starts, so rows go in one at a
                    // time and in list order.
                    await Task.Run(async () =>
                    {
                        await InsertRowAsync(tableSchema, tableName, item, typeDic);
                    });
                }

                CommitTransaction();
                // A null result means success. On failure, the method returns the exception
                // message instead of throwing.
                return null;
            }
            catch (Exception ex)
            {
                Logger.Exception(ex, null, LogLevel.Warning);
                // Rolls back the transaction begun above before returning the error text.
                RollbackTransaction();
                return ex.Message;
            }
        }

        public override async Task<int> UpdateRowAsync(DataTable dataTable, Dictionary<string, object> newValues, List<Dictionary<string, object>> queryInfo, string tableSchema = null)
        {
            return await base.UpdateRowAsync(dataTable, newValues, queryInfo, tableSchema);
        }

        #endregion

        #region StoredProcedure

        public override void SwitchIdentityInsertSetting(bool Open, string tableSchema, string tableName, List<string> columnNames)
        {
            // Does nothing and returns at once.
            return;
        }

        public string GetStoredProcedureCreateSql(string tableSchema, string storedProcedureName)
        {
            // Source lines of any stored unit with this exact name, as USER_SOURCE returns them.
            // tableSchema plays no part in the query.
            string query = $"SELECT TEXT FROM USER_SOURCE WHERE NAME = :p0";

            List<DbParameter> ps = new List<DbParameter>();

            ps.Add(new OracleParameter(":p0", storedProcedureName));

            DataTable result = FillData(query, null, ps);

            StringBuilder sqlBuilder = new StringBuilder();

            foreach (var row in result.Rows)
            {
                var line = ((DataRow)row)["TEXT"].ToString();

                // Blank and whitespace-only lines are dropped, and the kept lines are joined with
                // new lines.
                if (!line.Trim().IsEmpty())
                {
                    sqlBuilder.AppendLine(line);
                }

            }

            return sqlBuilder.ToString().Trim();

        }

        public List<FgcStoredProcedureInfo> GetStoredProcedureInfos(string tableSchema = "")
        {
            List<FgcStoredProcedureInfo> pros = new List<FgcStoredProcedureInfo>();

            List<DbParameter> ps = new List<DbParameter>();

            // The LEFT JOIN keeps procedures that have no arguments as a single row with null
            // argument columns. The results are ordered by procedure name and then by argument
            // sequence.
            string query =
                @"select a.object_name as Name, null as oSchema, b.argument_name as ParName, b.sequence as Sequence, b.in_out as InOut, b.DATA_TYPE as DataType from user_objects a left join user_arguments b on a.object_id = b.object_id where a.object_type in ('PROCEDURE') order by a.object_name, b.sequence";

            DataTable dt = FillData(query, null, ps);

            foreach (DataRow row in dt.Rows)
            {
                // The schema column is always null, so fullName is built from the name alone. A
                // row is skipped when that name comes out empty.
                string fullName = OracleDBUtilities.Instance.GetWrapperFullName(row["Name"]?.ToString(), row["oSchema"]?.ToString());
                string parName = row["ParName"]?.ToString();
                string sequenceStr = row["Sequence"]?.ToString();
                string inOut = row["InOut"]?.ToString();
                string dataType = row["DataType"]?.ToString();

                if (!string.IsNullOrEmpty(fullName))
                {
                    // Rows are grouped by procedure name, because NameWithSchema is set to the
                    // bare name. The first row of a name creates the entry, and later rows only
                    // add parameters.
                    var pro = pros.FirstOrDefault(a => a.NameWithSchema == row["Name"]?.ToString());

                    if (pro == null)
                    {
                        pro = new FgcStoredProcedureInfo()
                        {
                            Name = row["Name"]?.ToString(),
                            Schema = row["oSchema"]?.ToString(),
                            NameWithSchema = row["Name"]?.ToString(),
                            Parameters = new List<FgcParameterInfo>(),
                        };

                        pros.Add(pro);
                    }

                    // A null argument name, as in the lone row of a procedure with no arguments,
                    // adds no parameter.
                    if (!string.IsNullOrEmpty(parName))
                    {
                        FgcParameterInfo par = new FgcParameterInfo();
                        par.Name = parName;

                        if (!string.IsNullOrEmpty(dataType))
                        {
                            par.DataType = SqlBuilder.Common.GetOracleSupportDataTypeStr(dataType).ToString();
                        }

                        if (!string.IsNullOrEmpty(sequenceStr))
                        {
                            par.Sequence = int.Parse(sequenceStr);
                        }

                        // IN, OUT and IN/OUT are matched case-insensitively. Any other value is
                        // mapped to ReturnValue.
                        if (inOut.ToLowerInvariant() == "in")
                        {
                            par.ParDirection = ParameterDirection.Input;
                        }
                        else if (inOut.ToLowerInvariant() == "out")
                        {
                            par.ParDirection = ParameterDirection.Output;
                        }
                        else if (inOut.ToLowerInvariant() == "in/out")
                        {
                            par.ParDirection = ParameterDirection.InputOutput;
                        }
                        else
                        {
                            par.ParDirection = ParameterDirection.ReturnValue;
                        }

                        pro.Parameters.Add(par);
                    }
                }
            }

            // After grouping, the specific and display names are both set to the plain name.
            pros.ForEach(p =>
            {
                p.SpecificName = p.Name;
                p.DisplayName = p.Name;
            });
            return pros;
        }

        /// <summary>
        /// Calls the procedure on the shared connection. It binds each given parameter with its
        /// Oracle type, collects any returned rows into a DataTable of object columns, and then
        /// reads back every parameter that is not input-only. Failures are logged with the
        /// procedure name and rethrown.
        /// </summary>
        public async Task<IStoredProcedureResult> ExecuteStoredProcedureAsync(string tableSchema, string proName, List<FgcStoredProcedureParameter> parList)
        {
            // This uses the connection's own CreateCommand, so the current transaction is attached
            // by hand further down.
            using var command = _oracleConnection.CreateCommand();
            try
            {
                proName = OracleDBUtilities.Instance.GetWrapperFullName(proName, EnsureTableSchema(tableSchema));
                // 不充值CommandType.StoredProcedure执行存储过程会报错，Oracle程序已经占用某个存储过程
                command.CommandType = CommandType.StoredProcedure;
                // A CommandTimeout of 0 means there is no time limit.
                command.CommandTimeout = 0;
                //Bug 28071-oracle包装器调用存储过程，提示：ora-06550，pls-103，执行存储过程时，标记为“不缓存此语法”
                command.AddToStatementCache = false;
                // The command text is the name qualified with the schema, since the command type
                // is StoredProcedure.
                command.CommandText = proName;
                command.Transaction = _transaction;

                foreach (FgcStoredProcedureParameter par in parList)
                {
                    string parName = par.Name;
                    // Null values are bound as DBNull.Value. Date and timestamp types are
                    // converted first by GetParValue.
                    command.Parameters.Add(parName, this.GetParValue(par) ?? DBNull.Value);
                    //oracle参数默认为input
                    command.Parameters[parName].Direction = par.Direction;
                    // DataType must be an exact OracleDbType member name. Enum.Parse is
                    // case-sensitive here and throws ArgumentException for any other value.
                    var oracleDbType = (OracleDbType)Enum.Parse(typeof(OracleDbType), par.DataType);
                    command.Parameters[parName].OracleDbType = oracleDbType;
                    if (command.Parameters[parName].DbType == DbType.String)
                    {
                        // String parameters get a 65535-character size, which gives output and
                        // in/out strings room for the returned value.
                        command.Parameters[parName].Size = 65535;
                    }
                }

                DataTable queryResult = new DataTable();
                try
                {
                    using (var reader = await command.ForguncyExecuteReaderAsync(this.Logs))
                    {
                        // Columns are only created when rows come back. A procedure that returns
                        // no rows yields an empty DataTable with no columns.
                        if (reader.HasRows)
                        {
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                queryResult.Columns.Add(reader.GetName(i), typeof(object));
                            }

                            while (await reader.ReadAsync())
                            {
                                DataRow dr = queryResult.NewRow();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    dr[i] = reader.GetValue(i);
                                }

                                queryResult.Rows.Add(dr);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }


                List<FgcStoredProcedureParameter> resultParList = new List<FgcStoredProcedureParameter>();
                foreach (FgcStoredProcedureParameter par in parList)
                {
                    // Every parameter that is not input-only is cloned, and its value is read back
                    // from the executed command by name.
                    if (par.Direction != ParameterDirection.Input)
                    {
                        FgcStoredProcedureParameter resultPar = par.Clone() as FgcStoredProcedureParameter;
                        resultPar.Value = GetOracleParameterValue(command.Parameters[resultPar.Name]);
                        resultParList.Add(resultPar);
                    }
                }

                return new FgcStoredProcedureResult
                {
                    Parameters = resultParList?.ToArray(),
                    Result = queryResult,
                };
            }
            catch (Exception e)
            {
                Logger.Exception(e, command.CommandText, nameof(this.ExecuteStoredProcedureAsync));
                throw;
            }
        }

        /// <summary>
        /// 处理特殊值
        /// </summary>
        /// <param name="par"></param>
        /// <returns></returns>
        private object GetParValue(IStoredProcedureParameter par)
        {
            // Compares the type name case-insensitively against Date, TimeStamp, TimeStampLTZ and
            // TimeStampTZ. For example, "timestamptz" converts the value to DateTime, while
            // "Varchar2" passes the value through unchanged.
            string type = par.DataType?.ToLower();
            if (type == OracleDbType.Date.ToString().ToLower() || type == OracleDbType.TimeStamp.ToString().ToLower() ||
                type == OracleDbType.TimeStampLTZ.ToString().ToLower() || type == OracleDbType.TimeStampTZ.ToString().ToLower())
            {
                return SuperConverter.Convert(par.Value, typeof(DateTime));
            }

            return par.Value;
        }

        /// <summary>
        /// Turns a provider-specific output value into a plain CLR value.
        /// </summary>
        private object GetOracleParameterValue(IDataParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            // Oracle null structs, such as OracleString.Null, come back as null.
            if (parameter.Value is INullable && ((INullable)parameter.Value).IsNull)
            {
                return null;
            }

            if (parameter is OracleParameter)
            {
                switch (parameter.Value)
                {
                    case OracleBinary _:
                        return ((OracleBinary)parameter.Value).Value;
                    case OracleBoolean _:
                        return ((OracleBoolean)parameter.Value).Value;
                    case OracleDate _:
                        return ((OracleDate)parameter.Value).Value;
                    case OracleDecimal _:
                        return ((OracleDecimal)parameter.Value).Value;
                    case OracleIntervalDS _:
                        return ((OracleIntervalDS)parameter.Value).Value;
                    case OracleIntervalYM _:
                        return ((OracleIntervalYM)parameter.Value).Value;
                    case OracleTimeStamp _:
                        return ((OracleTimeStamp)parameter.Value).Value;
                    case OracleTimeStampLTZ _:
                        return ((OracleTimeStampLTZ)parameter.Value).Value;
                    case OracleTimeStampTZ _:
                        return ((OracleTimeStampTZ)parameter.Value).Value;
                    case OracleString _:
                        return ((OracleString)parameter.Value).Value;
                    default:
                        // Any value that is not one of the Oracle types listed above, including a
                        // plain CLR value, throws NotSupportedException naming its type.
                        throw new NotSupportedException(parameter.Value?.GetType().Name ?? parameter.ParameterName);
                }
            }

            throw new NotSupportedException(parameter.GetType().Name);
        }

        #endregion

        public override void BeginTransaction(IsolationLevel? isolationLevel = null, bool closeFk = false)
        {
            // Without an isolation level, the connection's default is used. The new transaction is
            // stored so that later commands pick it up.
            if (isolationLevel.HasValue)
            {
                _transaction = _oracleConnection.BeginTransaction(isolationLevel.Value);
            }
            else
            {
                _transaction = _oracleConnection.BeginTransaction();
            }
        }

        public override void CommitTransaction()
        {
            if (_transaction != null)
            {
                _transaction.Commit();
                // Clearing the field makes later commands run outside any transaction again.
                _transaction = null;
            }
        }

        public override void RollbackTransaction()
        {
            // Requires a transaction that BeginTransaction has started. If _transaction is null,
            // this call throws.
            _transaction.Rollback();
        }

        public Task<object> ExecuteSqlAsync(string sqlStatement, IDictionary<string, (object value, int? type)> parameters, int secondTimeout)
        {
            // Each entry becomes an OracleParameter through CreateParameter. A null dictionary
            // gives a null parameter array.
            var para = parameters?.Select(this.CreateParameter).ToArray();
            return this.DoSqlExecutionAsync(sqlStatement, para, secondTimeout);
        }

        protected override void SqlErrorHandler(DbException dbEx)
        {
            if (dbEx is OracleException oe && oe.Errors != null && oe.Errors.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                // ODP.NET's OracleErrorCollection derives from ArrayList, which is why this cast
                // works.
                foreach (OracleError error in (ArrayList)oe.Errors)
                {
                    // Each error becomes one line: its message immediately followed by "offset"
                    // and the parse offset. For example, "ORA-00942: table or view does not exist"
                    // at offset 14 gives "ORA-00942: table or view does not existoffset 14".
                    sb.AppendLine($"{error.Message}offset {error.ParseErrorOffset}");
                }

                throw new FgcDbException($"{sb}");
            }

            // Exceptions that are not Oracle exceptions, or that carry no errors, are thrown again
            // unchanged.
            throw dbEx;
        }

        private OracleParameter CreateParameter(KeyValuePair<string, (object value, int? type)> item)
        {
            if (item.Value.type.HasValue)
            {
                // With an explicit type, the int is cast to OracleDbType, and
                // ConvertParameterValue adjusts the value for that type.
                var par = new OracleParameter(item.Key, (OracleDbType)item.Value.type!.Value);
                par.Value = this.ConvertParameterValue(item.Value.value, item.Key, item.Value.type!.Value);
                return par;
            }

            // Without a type, the provider infers the parameter type from the value.
            return new OracleParameter(item.Key, item.Value.value);
        }

        public override void CreateTable(string tableSchema, DataTable dataTable, FgcCreateTableOptions options = null,
            CreateObjectOption createObjectOption = CreateObjectOption.CREATE_WITH_FKEY | CreateObjectOption.CREATE_INDEXES)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            var createTableSql = SqlBuilder.TableSqlBuilder.GetCreateTableSql(tableSchema, dataTable, options);
            // The table is created first. The optional index below needs the table to exist
            // already.
            ExecuteNonQueryCommand(createTableSql);
            if (options?.AutoCreateUpdateHelpColumn == true)
            {
                try
                {
                    // Indexes the update-help column. If this fails, only a warning is logged, so
                    // the new table stays in place without the index.
                    AddOrUpdateTableIndexes(tableSchema, dataTable.TableName, ForguncyCoreUtilities.FgcDBNameManager.UpdateHelpColumnTableIndexName, new[]
                    {
                        new ForguncyDataAccess.DBIndexColumn()
                        {
                            ColumnName = _updateHelpColumnName
                        }
                    }, false);
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex, null, LogLevel.Warning);
                }
            }
        }

        public void DeleteTable(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);

            string dropTableSql = SqlBuilder.TableSqlBuilder.GetDropTableSql(tableSchema, tableName);

            ExecuteNonQueryCommand(dropTableSql);

            // Refreshes the cached schema for the dropped table.
            this.UpdateTableSchemaCache(tableName, tableSchema);
        }

        public void RenameTable(string tableSchema, string oldName, string newName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string renameTableSql = SqlBuilder.TableSqlBuilder.GetRenameTableSql(tableSchema, oldName, newName);
            ExecuteNonQueryCommand(renameTableSql);

            // Both the old and the new name are refreshed in the cache.
            this.UpdateTableSchemaCache(oldName, tableSchema);
            this.UpdateTableSchemaCache(newName, tableSchema);
        }

        public void AddOrUpdateTableIndexes(string tableSchema, string tableName, string indexName,
            IEnumerable<ForguncyDataAccess.DBIndexColumn> indexColumns, bool isUnique = false)
        {
            tableSchema = EnsureTableSchema(tableSchema);

            // Any existing index with this name is dropped first, so the call works both to create
            // an index and to replace one.
            string dropSql = SqlBuilder.TableSqlBuilder.GetDropIndexSql(tableSchema, tableName, indexName);

            ExecuteNonQueryCommand(dropSql);

            // The trailing semicolon is trimmed because Oracle rejects it on a single statement
            // run through a command, with error ORA-00911.
            string createIndexSql = SqlBuilder.TableSqlBuilder.GetCreateNonclusteredIndexesSql(tableSchema, tableName, indexName, indexColumns.Select(ic => ic.ColumnName).ToList(), isUnique, true).TrimEnd(';');

            ExecuteNonQueryCommand(createIndexSql);
        }

        public override void RemoveTableIndexes(string tableSchema, IEnumerable<string> indexes)
        {
        }

        /// <summary>
        /// Creates the table, then inserts every row of the DataTable in order, each with its own
        /// synchronous insert. Progress is reported every 1000 rows, and the schema cache is
        /// refreshed at the end.
        /// </summary>
        public override void AddTable(string tableSchema, DataTable dataTable, FgcCreateTableOptions option = null, Action<int> reportProgress = null)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            CreateTable(tableSchema, dataTable, option);
            var primaryKeys = dataTable.PrimaryKey;
            if (option?.AutoCreateID == true)
            {
                // When an ID is generated automatically, the key columns are re-read from the
                // created table, because the source DataTable may not contain them.
                primaryKeys = GetDataTableSchema(dataTable.TableName, tableSchema).PrimaryKey;
            }

            // SettingParameterTypeWhenUpdate is true for this class, so the column types are
            // always looked up and passed to each insert.
            var typeDic = this.SettingParameterTypeWhenUpdate
                ? this.GetTableDataTypeInfo(dataTable.TableName, tableSchema).ToDictionary(a => a.Key,
                    a => a.Value.DataType)
                : null;

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // The callback runs at rows 0, 1000, 2000 and so on, and is skipped when it is
                // null.
                if (i % 1000 == 0 && reportProgress != null)
                {
                    reportProgress(i / dataTable.Rows.Count);
                }

                Dictionary<string, object> valueList = new Dictionary<string, object>();
                for (int j = 0; j < dataTable.Columns.Count; j++)
                {
                    valueList.Add(dataTable.Columns[j].ColumnName, dataTable.Rows[i][j]);
                }

                foreach (var pKey in primaryKeys)
                {
                    // A string key column missing from the row is filled with a new GUID string.
                    // Missing keys of other types are left out.
                    if (!valueList.ContainsKey(pKey.ColumnName) && pKey.DataType == typeof(string))
                    {
                        valueList.Add(pKey.ColumnName, Guid.NewGuid().ToString());
                    }
                }

                // Each insert is waited for before the next row is built, so rows go in one by
                // one.
                Task.Run(async () =>
                {
                    await InsertRowAsync(tableSchema, dataTable.TableName, valueList, typeDic);
                }).Wait();
            }

            this.UpdateTableSchemaCache(dataTable.TableName, tableSchema);
        }


        public void CreateView(string tableSchema, string viewName, string sqlBody, bool isNeedCheckView = true)
        {
            tableSchema = EnsureTableSchema(tableSchema);

            string createSql = new SqlBuilder.ViewSqlBuilder().GetCreateViewSql(tableSchema, viewName, sqlBody);
            ExecuteNonQueryCommand(createSql);
        }

        public void DeleteView(string tableSchema, string viewName)
        {
            tableSchema = EnsureTableSchema(tableSchema);

            string deleteSql = new SqlBuilder.ViewSqlBuilder().GetDropViewSql(tableSchema, viewName);
            ExecuteNonQueryCommand(deleteSql);
        }

        /// <summary>
        /// First checks newSqlBody by creating it as a temporary view with a fixed name, then runs
        /// the migration statements for the real view. If the temporary view cannot be created, the
        /// exception propagates and the real view is left untouched.
        /// </summary>
        public void EditView(string tableSchema, string oldViewName, string newViewName, string newSqlBody, bool isNeedCheckView)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // A fixed name used only for the trial view created here.
            var viewNameOnlyUsedInEditProc = "BB5D37EAD05143DA909EADF316BE82";
            try
            {
                // A leftover trial view from an earlier call is removed before the new one is
                // created.
                if (this.IsViewExist(tableSchema, viewNameOnlyUsedInEditProc))
                {
                    this.DeleteView(tableSchema, viewNameOnlyUsedInEditProc);
                }

                this.CreateView(tableSchema, viewNameOnlyUsedInEditProc, newSqlBody, isNeedCheckView);
            }
            finally
            {
                // The trial view is always dropped, whether or not creating it succeeded.
                if (this.IsViewExist(tableSchema, viewNameOnlyUsedInEditProc))
                {
                    this.DeleteView(tableSchema, viewNameOnlyUsedInEditProc);
                }
            }

            // The rename and redefinition statements are run in the order the builder returns
            // them.
            var sqlCmds = new SqlBuilder.ViewSqlBuilder().GetMigrateViewSql(tableSchema, oldViewName, newViewName, newSqlBody);
            foreach (string sqlStatement in sqlCmds)
            {
                ExecuteNonQueryCommand(sqlStatement);
            }
        }

        public string GetViewSelectSql(string tableSchema, string viewName)
        {
            tableSchema = EnsureTableSchema(tableSchema);

            var ps = new List<DbParameter>();

            string queryText = "SELECT TEXT FROM USER_VIEWS WHERE VIEW_NAME = :p0 ";

            ps.Add(new OracleParameter(":p0", viewName));

            DataTable dt = FillData(queryText, null, ps);
            // Returns the TEXT of the first row. The view must exist, or indexing into Rows fails.
            return dt.Rows[0][0].ToString();
        }

        public void AddColumn(string tableSchema, string tableName, DataColumn column)
        {
            tableSchema = EnsureTableSchema(tableSchema);

            SqlBuilder.AlterTableColumnSqlBuilder sqlBuilder = new SqlBuilder.AlterTableColumnSqlBuilder();

            // Only the name, CLR type and maximum length of the given column are used.
            // Nullability, defaults and uniqueness are not applied.
            string addColumnSql = sqlBuilder.GetAddColumnSql(tableSchema, tableName, new DataColumn(column.ColumnName) { DataType = column.DataType, MaxLength = column.MaxLength });

            ExecuteNonQueryCommand(addColumnSql);

            this.UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// 更改列名
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public void ChangeColumnName(string tableSchema, string tableName, string oldName, string newName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // Checks that the old column exists first, so a missing column produces an
            // FgcDbException before any DDL runs.
            if (!IsColumnExist(tableSchema, tableName, oldName))
            {
                throw new FgcDbException("Column is not exist");
            }

            SqlBuilder.AlterTableColumnSqlBuilder sqlBuilder = new SqlBuilder.AlterTableColumnSqlBuilder();

            string renameColumnSql = sqlBuilder.GetRenameColumnSql(tableSchema, tableName, oldName, newName);

            ExecuteNonQueryCommand(renameColumnSql);

            this.UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// 更改列数据类型
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <param name="type"></param>
        public void ChangeColumnType(string tableSchema, string tableName, string columnName, Type type)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // Reads the current definition, so the new type can keep its existing constraints.
            DataColumn column = GetTableDefine(tableSchema, tableName).Columns[columnName];

            DataColumn newColumn = new DataColumn(columnName, type);

            // Uniqueness, nullability and auto-increment are copied from the current column into
            // the column that is sent to the modify statement.
            newColumn.SetUnique(column.GetUnique());
            newColumn.AllowDBNull = column.AllowDBNull;
            newColumn.AutoIncrement = column.AutoIncrement;
            SqlBuilder.AlterTableColumnSqlBuilder sqlBuilder = new SqlBuilder.AlterTableColumnSqlBuilder();

            string modifyColumnSql = sqlBuilder.GetModifyColumnTypeSql(tableSchema, tableName, newColumn);

            ExecuteNonQueryCommand(modifyColumnSql);

            this.UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// 更改列长度
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <param name="length"></param>
        public void ChangeColumnLength(string tableSchema, string tableName, string columnName, string length)
        {
            var column = GetTableDefine(tableSchema, tableName).Columns[columnName];
            // Column types that don't support a length change return silently, without running any
            // SQL.
            if (!column.IsColumnSupportChangeLength())
            {
                return;
            }

            // The column is changed here and then handed to the same modify-type builder that
            // ChangeColumnType uses.
            column.ChangeColumnNameLength(length);
            SqlBuilder.AlterTableColumnSqlBuilder sqlBuilder = new SqlBuilder.AlterTableColumnSqlBuilder();
            string modifyColumnSql = sqlBuilder.GetModifyColumnTypeSql(tableSchema, tableName, column);
            ExecuteNonQueryCommand(modifyColumnSql);
            this.UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// 删除一列
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        public void DeleteColumn(string tableSchema, string tableName, string columnName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            SqlBuilder.AlterTableColumnSqlBuilder sqlBuilder = new SqlBuilder.AlterTableColumnSqlBuilder();
            string dropColumnSql = sqlBuilder.GetDropColumnSql(tableSchema, tableName, columnName);
            ExecuteNonQueryCommand(dropColumnSql);
            this.UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// 插入一列
        /// 此方法专门用于Excel导入，在原有列的基础后面添加
        /// 此方法仑等同于添加列，columnIndex并没有实际意义
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="newColumn"></param>
        /// <param name="columnIndex"></param>
        public void InsertColumn(string tableSchema, string tableName, DataColumn dataColumn, int columnIndex)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            AddColumn(tableSchema, tableName, dataColumn);
        }

        /// <summary>
        /// 更改列属性
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <param name="type"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public object UpdateColumn(string tableSchema, string tableName, string columnName, ColumnUpdateType type, object newValue)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable dataTable = GetTableDefine(tableSchema, tableName);
            // The column must exist in the filtered definition, so a column of an unsupported type
            // also counts as missing.
            if (!dataTable.Columns.Contains(columnName))
            {
                throw new FgcDbException("Column is not exist");
            }

            DataColumn column = dataTable.Columns[columnName];

            string sqlCmd = "";
            switch (type)
            {
                case ColumnUpdateType.Default:
                    // An empty string is turned into null, which asks the builder to remove the
                    // default.
                    if (newValue is string && String.IsNullOrEmpty((string)newValue))
                    {
                        newValue = null;
                    }

                    column.DefaultValue = newValue;

                    sqlCmd = new SqlBuilder.AlterTableColumnSqlBuilder().GetModifyColumnDefaultSql(tableSchema, tableName, column);
                    break;
                case ColumnUpdateType.UniqueData:
                    if (newValue is bool)
                    {
                        if ((bool)newValue)
                        {
                            // true adds a unique constraint on the column.
                            sqlCmd = new SqlBuilder.AlterTableColumnSqlBuilder().GetAddColumnUniqueSql(tableSchema, tableName, column.ColumnName);
                        }
                        else
                        {
                            // false drops every unique constraint found on this column. If there
                            // are none, no SQL is built.
                            var constraintNames = GetAllSpecificConstraintName(OracleWrapperConstraintType.Unique, tableSchema, tableName, columnName).ToList();
                            if (constraintNames.Count > 0)
                            {
                                sqlCmd = new SqlBuilder.AlterTableColumnSqlBuilder().GetDropColumnUniqueSql(tableSchema, tableName, constraintNames);
                            }
                        }
                    }

                    break;
                case ColumnUpdateType.RequireData:
                    if (newValue is bool)
                    {
                        bool isAllowDBNull = (bool)newValue;
                        // The flag is only applied when it differs from the column's current
                        // state. For example, newValue true on a column with AllowDBNull true sets
                        // AllowDBNull to false and builds the SQL. If AllowDBNull is already
                        // false, nothing is run.
                        if (column.AllowDBNull == isAllowDBNull)
                        {
                            column.AllowDBNull = !isAllowDBNull;

                            sqlCmd = new SqlBuilder.AlterTableColumnSqlBuilder().GetModifyColumnRequireSql(tableSchema, tableName, column);
                        }
                    }

                    break;
            }

            if (!string.IsNullOrEmpty(sqlCmd))
            {
                ExecuteNonQueryCommand(sqlCmd);
            }

            // The cache is refreshed even when no SQL ran. The return value is newValue after its
            // normalisation, so an empty default comes back as null.
            this.UpdateTableSchemaCache(tableName, tableSchema);
            return newValue;
        }

        protected override void ExecuteNonQueryCommand(string sql)
        {
            try
            {
                // Runs on the shared connection and inside the current transaction, if one is
                // open.
                using var command = _oracleConnection.CreateCommandEx(_transaction);
                command.CommandText = sql;
                command.ForguncyExecuteNonQuery(this.Logs);
            }
            catch (Exception e)
            {
                Logger.Exception(e, sql, nameof(this.ExecuteNonQueryCommand));
                throw;
            }
        }

        /// <summary>
        /// 获取指定列的约束名称
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<string> GetUniqueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
        {
            // Returns the names of the unique constraints that cover this column.
            return GetAllSpecificConstraintName(OracleWrapperConstraintType.Unique, tableSchema, tableName, columnName);
        }

        /// <summary>
        /// 获取表的主键约束名称，为null表示没有约束
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<string> GetPrimaryKeyConstrainNameOnTable(string schema, string tableName)
        {
            //Oracle没有这种说法
            return null;
        }

        /// <summary>
        /// 获取表的默认约束名称，为null表示没有约束
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<string> GetDefaultValueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
        {
            return null;
        }

        /// <summary>
        /// for CheckConstraint Uesr Helper
        /// </summary>
        public List<string> GetAllSpecificConstraintName(OracleWrapperConstraintType constraintType, string tableSchema, string tableName, string columnName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            List<string> allConstrainNames = new List<string>();
            // One name per constraint-column row. Without a column filter, a constraint over
            // several columns therefore appears once for each of its columns.
            foreach (DataRow row in GetAllSpecificConstraint(constraintType, tableSchema, tableName, columnName).Rows)
            {
                allConstrainNames.Add(row["CONSTRAINT_NAME"].ToString());
            }

            return allConstrainNames;
        }

        protected override IDBUtilities GetDBUtilities()
        {
            return OracleDBUtilities.Instance;
        }

        public string TableAliasKeyWord => this.GetDBUtilities().TableAliasKeyWord;

        public IAutoIDGeneratorContext AutoIDGeneratorContext
        {
            get => this.AutoIDContext;
            set
            {
                this.AutoIDContext = value;
                // Every assignment runs InitAutoIDGenerator again, with a new
                // OracleAutoIDGenerator for the new context.
                new OracleAutoIDGenerator(this.AutoIDContext).InitAutoIDGenerator();
            }
        }

        protected override string GetSelectCommand(string tableName, string tableSchema, Dictionary<string, object> queryInfos,
            ICollection<DbParameter> parameters, int? maxCount = null, List<string> columns = null)
        {
            tableSchema = EnsureTableSchema(tableSchema);

            string tableNameStr = GetTableNameString(tableName, tableSchema);

            string cmd;

            string columnNames = GetSelectColumnNamesString(tableName, tableSchema, columns);

            if (queryInfos != null)
            {
                // GetWhereString turns the single query dictionary into a condition and adds its
                // bind values to the parameters collection.
                string whereStr = GetWhereString(tableSchema, tableName, new List<Dictionary<string, object>>
                {
                    queryInfos
                }, parameters);
                cmd = string.Format("SELECT {2} FROM {0} WHERE {1}", tableNameStr, whereStr, columnNames);
            }
            else
            {
                cmd = string.Format("SELECT {1} FROM {0}", tableNameStr, columnNames);
            }

            if (maxCount != null)
            {
                // ROWNUM limits the wrapped query. With maxCount 10, the result is "SElECT * FROM
                // (SELECT ...) WHERE ROWNUM <= 10". Oracle keywords are not case-sensitive, so the
                // mixed case does no harm.
                return string.Format("SElECT * FROM ({0}) WHERE ROWNUM <= {1} ", cmd, maxCount.Value.ToString());
            }

            return cmd;
        }

        protected override string GetSelectColumnNamesString(string tableName, string tableSchema, List<string> columns = null)
        {
            if (columns != null)
            {
                // Explicit columns are wrapped by GetObjectNameWithSeparator.
                return string.Join(",", columns.Select(OracleDBUtilities.Instance.GetObjectNameWithSeparator));
            }
            else
            {
                // Otherwise the valid column names are put in double quotes, which keeps their
                // exact case. If no valid columns exist, "*" is used.
                string validateColumnNamesSql = string.Join(",", GetValidateColumnNames(tableName, tableSchema).Select(s => "\"" + s + "\""));
                if (!string.IsNullOrEmpty(validateColumnNamesSql))
                {
                    return validateColumnNamesSql;
                }
                else
                {
                    return "*";
                }
            }
        }

        public string GetTestFormulaSql(string formulaFieldSQL, string sourceTableSchema, string sourceTableName, string aliases)
        {
            sourceTableName = GetTableNameString(sourceTableName, sourceTableSchema);
            // The condition rownum <= 1 limits the test to at most one row of the source table.
            return $"select {formulaFieldSQL} from {sourceTableName} {aliases} where rownum <= 1";
        }

        public override DataTable GetDataTable(string tableName, string tableSchema, Dictionary<string, object> queryInfos,
            List<string> columns = null)
        {
            if (queryInfos != null && queryInfos.Count > 0)
            {
                List<string> removeList = new List<string>();

                // The matching keys are collected first and updated afterwards, so the dictionary
                // is never changed while it is being enumerated. The caller's own dictionary is
                // the one that gets changed.
                foreach (var queryInfo in queryInfos)
                {
                    //条件值默认为空字符串，因为Oracle不支持NVARCHAR AS ?这样获取空字符串,此处讲空字符串条件转换为NULL是因为与OdbcWapper中的GetDataTable行为保持一致
                    if ("".Equals(queryInfo.Value))
                    {
                        removeList.Add(queryInfo.Key);
                    }
                }

                foreach (string key in removeList)
                {
                    queryInfos[key] = null;
                }
            }

            return base.GetDataTable(tableName, tableSchema, queryInfos, columns);
        }

        public override bool CheckDataTableRowVersion(string tableName, string tableSchema, string rowVersionName)
        {
            return base.CheckDataTableRowVersion(tableName, tableSchema, rowVersionName);
        }

        protected override string GetSqlDataTypeSql(DbParameter tableNameParameter, DbParameter columnNameParameter, DbParameter tableSchemaParameter)
        {
            string sqlDataTypeSql;
            // Without a column, the query returns the type and name of every column in the table.
            // With a column, it returns that column's type only. The tableSchema parameter is not
            // used.
            if (columnNameParameter == null)
            {
                sqlDataTypeSql =
                    $"select DATA_TYPE,COLUMN_NAME from USER_TAB_COLUMNS where TABLE_NAME = {tableNameParameter.ParameterName}";
            }
            else
            {
                sqlDataTypeSql =
                    $"select DATA_TYPE from USER_TAB_COLUMNS where COLUMN_NAME = {columnNameParameter.ParameterName} and TABLE_NAME = {tableNameParameter.ParameterName}";
            }

            return sqlDataTypeSql;
        }

        /// <summary>
        /// Builds the query for column types and lengths from bind variable 0 with the wrapper's
        /// parameter prefix. The tableSchema argument is not used.
        /// </summary>
        protected string GetTableDBInfoSql(string tableSchema)
        {
            //oracle大小写敏感。当该符号为分号时，查询会报错
            return
                $"SELECT COLUMN_NAME , DATA_TYPE , DATA_LENGTH AS \"MAX_LENGTH\", DATA_SCALE FROM USER_TAB_COLUMNS  WHERE TABLE_NAME ={ParameterNamePrefix}0 ";
        }

        protected override string GetValidateColumnNamesSQL(string tableParameterName, string tableSchemaParameterName)
        {
            // Valid column names of the table are returned in column order, filtered the same way
            // as the schema queries.
            return $@"SELECT COLUMN_NAME FROM USER_TAB_COLUMNS WHERE TABLE_NAME = {tableParameterName} AND {DATATYPEFILTERCLAUSE} 
                ORDER BY COLUMN_ID";
        }

        #region FGC_RowVersion

        public override string GetTableRowVersionColumn(string tableName, string tableSchema, string rowVersionDataType = "timestamp")
        {
            // Looks up the cached row-version column by table, schema, connection string and
            // wrapper type. rowVersionDataType is not used.
            return DataAccessUtilities.GetCachedUserRowVersionColumnName(tableName, tableSchema, this.ConnectionString, this.DatabaseWrapperType);
        }

        #endregion

        #region NotSupported

        /// <summary>
        /// Database creation, dropping and switching do nothing for this wrapper.
        /// </summary>
        public void CreateDatabase(string databaseName)
        {
            return;
        }

        public void DropDatabase(string databaseName)
        {
            return;
        }

        public void UseDatabase(string databaseName)
        {
            return;
        }

        #endregion

        public override DataTable GetAllData(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // Reads the filtered definition first, so the select leaves out unsupported and hidden
            // columns, and FillData fills rows into a table that already has the right column
            // types.
            DataTable dt = GetTableDefine(tableSchema, tableName);

            string cmd = @"select " + GetValideColumnSqlFromColumn(dt) + " from " + OracleDBUtilities.Instance.GetWrapperFullName(tableName, tableSchema);
            return FillData(cmd, dt);
        }

        public Dictionary<string, string> GetAllConstraintNameAndTable(string tableSchema)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            Dictionary<string, string> constraintNameAndTable = new Dictionary<string, string>();
            foreach (DataRow dr in GetAllSpecificConstraint(OracleWrapperConstraintType.All, tableSchema, null, null).Rows)
            {
                // The key joins the constraint name and the column name, so constraint PK_ORDERS
                // on column ID gives the key "PK_ORDERSID". Dictionary.Add throws if two rows
                // produce the same key.
                constraintNameAndTable.Add(dr["CONSTRAINT_NAME"].ToString() + dr["COLUMN_NAME"].ToString(), dr["TABLE_NAME"].ToString());
            }

            return constraintNameAndTable;
        }

        public override void TruncateTable(string tableName, string tableSchema)
        {
            using var command = this.CreateCommand();
            tableSchema = EnsureTableSchema(tableSchema);
            // In Oracle, TRUNCATE is DDL and commits implicitly, so it cannot be undone by rolling
            // back the current transaction.
            command.CommandText = $"TRUNCATE TABLE {this.GetTableNameString(tableName, tableSchema)}";
            Logger.Trace(command.CommandText);
            command.ForguncyExecuteNonQuery(this.Logs);
        }

        private string GetValideColumnSqlFromColumn(DataTable dt)
        {
            StringBuilder sql = new StringBuilder();

            if (dt != null)
            {
                foreach (DataColumn dc in dt.Columns)
                {
                    sql.Append(OracleDBUtilities.Instance.GetObjectNameWithSeparator(dc.ColumnName.ToString()));
                    sql.Append(",");
                }
            }

            // Joins the quoted names of every DataTable column with commas. A null table, or one
            // with no columns, gives an empty string.
            return sql.ToString().TrimEnd(',');
        }

        protected override void Dispose(bool disposing)
        {
            // The connection and the transaction are both disposed and set to null. Any exception
            // during disposal is swallowed.
            try
            {
                _oracleConnection?.Dispose();
                _oracleConnection = null;
                _transaction?.Dispose();
                _transaction = null;
            }
            catch { }
        }

        public Dictionary<string, string> CheckDuplicateTableIndexes(string tableSchema, string excludeTableName, IEnumerable<string> indexes)
        {
            // Always throws NotSupportedException.
            throw new NotSupportedException();
        }
        
        ~Oracle()
        {
            // The finalizer goes through the same Dispose path, so the connection is released even
            // if Dispose was never called.
            Dispose(false);
        }
    }
}
