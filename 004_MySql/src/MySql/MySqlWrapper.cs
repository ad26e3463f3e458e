/*
 * Connects a MySQL database to the host platform's database-wrapper interfaces through one
 * MySqlConnection that is opened in the constructor and kept for the object's lifetime, plus an
 * optional current transaction that each command from CreateCommand is enlisted in. Schema
 * questions are answered with INFORMATION_SCHEMA queries, SHOW and DESC. GetTableDefine builds a
 * DataTable definition in fixed stages: column list, nullability, keys, defaults and types, then
 * auto-increment. The column-editing methods reload that definition to produce ALTER statements.
 * Row writes go through SQL builder classes with parameters, and multi-row inserts run between
 * BeginTransaction and CommitTransaction or RollbackTransaction.
 */
using Forguncy;
using ForguncyCoreUtilities;
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.Log;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace MySql
{
    /// <summary>
    /// Holds three pieces of shared state: the open connection, the current transaction and the
    /// current database name. Every member that takes a schema argument acts on that database,
    /// because EnsureTableSchema replaces the argument with it.
    /// </summary>
    [Designer("MysqlWrapperDesigner.MysqlWrapperDesigner, MysqlWrapperDesigner")]
    [Icon("pack://application:,,,/MySql;component/Resources/Icon.png")]
    public class MySqlWrapper : DataWrapperBase, IDataBaseWrapper, IDisposable, ISupportLog, ITableBasicEditable, ITableSchemaEditable, ISupportAddRowVersionColumn, ITableExtensionMethod, IUTSupport, IAutoIDGeneratorDataBaseHelper, IBuiltInDataBaseMethod
    {
        /// <summary>
        /// Read from the connection in the constructor and replaced by UseDatabase.
        /// EnsureTableSchema returns it for every schema argument, so it acts as the schema in all
        /// metadata queries.
        /// </summary>
        private string _databaseName;
        /// <summary>
        /// Stays null when the constructor gets an empty connection string. Otherwise it is the
        /// single connection behind every command and adapter, and it is released in Dispose.
        /// </summary>
        private MySqlConnection _mySqlConnection;
        /// <summary>
        /// Null outside a transaction. BeginTransaction sets it, CommitTransaction and
        /// RollbackTransaction dispose it and clear it, and CreateCommand copies it onto each new
        /// command.
        /// </summary>
        private MySqlTransaction _transaction;

        /// <summary>
        /// A null or empty connection string returns at once, leaving the connection and database
        /// name null. Members that create commands or read the server version therefore need an
        /// instance built from a non-empty string. The GUID is passed to the base unchanged.
        /// </summary>
        public MySqlWrapper(string connectionStr) : base(connectionStr, new Guid("6f9b2f11-4f6a-43db-9b65-bbd46872e09d"))
        {
            if (string.IsNullOrEmpty(connectionStr))
            {
                return;
            }

            _mySqlConnection = CreateConnection(connectionStr) as MySqlConnection;
            // Opening here means the wrapper holds a live connection from construction on. The
            // database name is then taken from that open connection.
            _mySqlConnection.Open();
            _databaseName = _mySqlConnection.Database;
        }

        /// <summary>
        /// Appends each of three options only when its key is absent. The check lowercases the
        /// string and removes spaces, so "Convert Zero Datetime=false" counts as present and is
        /// left alone. For example, "Server=h;Database=d" becomes
        /// "Server=h;Database=d;IgnoreCommandTransaction=true;Convert Zero
        /// Datetime=True;SslMode=Preferred".
        /// </summary>
        public override DbConnection CreateConnection(string connectionStr)
        {
            var lowerLetterConnectionStr = connectionStr.ToLower().Replace(" ", "");
            if (!lowerLetterConnectionStr.Contains("ignorecommandtransaction"))
            {
                // With this MySqlConnector option, a command's Transaction property is not checked
                // against the connection's active transaction.
                connectionStr += ";" + "IgnoreCommandTransaction=true";
            }
            if (!lowerLetterConnectionStr.Contains("convertzerodatetime"))
            {
                // Zero dates such as 0000-00-00 are then read as DateTime.MinValue instead of
                // raising an error. AddDefaultValue maps zero-date defaults to the same value.
                connectionStr += ";" + "Convert Zero Datetime=True";
            }
            if (!lowerLetterConnectionStr.Contains("sslmode"))
            {
                // Preferred uses TLS when the server offers it and otherwise connects without it.
                // An explicit SslMode in the caller's string takes precedence.
                connectionStr += ";" + "SslMode=Preferred";
            }
            return new MySqlConnection(connectionStr);
        }

        /// <summary>
        /// Receives a MySqlDbType value as an int and returns the CLR type used for it. Signed and
        /// unsigned one-byte integers both map to byte, Bit maps to bool, Int24 maps to int, Time
        /// maps to TimeSpan, and JSON and every text kind map to string. Values not listed, such as
        /// Year, fall through to the base implementation.
        /// </summary>
        protected override Type GetDotNetTypeByParamType(int paramType)
        {
            switch ((MySqlDbType)paramType)
            {
                case MySqlDbType.Bool:
                    return typeof(bool);
                case MySqlDbType.Bit:
                    return typeof(bool);
                case MySqlDbType.Decimal:
                case MySqlDbType.NewDecimal:
                    return typeof(decimal);
                case MySqlDbType.UByte:
                    return typeof(byte);
                case MySqlDbType.Byte: //TinyInt
                    return typeof(byte);
                case MySqlDbType.Int16:
                    return typeof(short);
                case MySqlDbType.UInt16:
                    return typeof(ushort);
                case MySqlDbType.Int24:
                    return typeof(int);    
                case MySqlDbType.UInt24:
                    return typeof(uint);
                case MySqlDbType.Int32:
                    return typeof(int);
                case MySqlDbType.UInt32:
                    return typeof(uint);
                case MySqlDbType.Float:
                    return typeof(float);
                case MySqlDbType.Double:
                    return typeof(double);
                case MySqlDbType.Date:
                    return typeof(DateTime);
                case MySqlDbType.DateTime:
                    return typeof(DateTime);
                case MySqlDbType.Timestamp:
                    return typeof(DateTime);
                case MySqlDbType.Time:
                    return typeof(TimeSpan);
                case MySqlDbType.Int64:
                    return typeof(long);
                case MySqlDbType.UInt64:
                    return typeof(ulong);
                case MySqlDbType.VarChar:
                    return typeof(string);
                case MySqlDbType.VarString:
                    return typeof(string);
                case MySqlDbType.JSON:
                    return typeof(string);
                case MySqlDbType.VarBinary:
                    return typeof(byte[]);
                case MySqlDbType.Binary:
                    return typeof(byte[]);
                case MySqlDbType.TinyBlob:
                    return typeof(byte[]);
                case MySqlDbType.Blob:
                    return typeof(byte[]);
                case MySqlDbType.MediumBlob:
                    return typeof(byte[]);
                case MySqlDbType.LongBlob:
                    return typeof(byte[]);
                case MySqlDbType.String:
                    return typeof(string);
                case MySqlDbType.TinyText:
                    return typeof(string);
                case MySqlDbType.MediumText:
                    return typeof(string);
                case MySqlDbType.LongText:
                    return typeof(string);
                case MySqlDbType.Text:
                    return typeof(string);
                case MySqlDbType.Guid:
                    return typeof(Guid);
                default:
                    return base.GetDotNetTypeByParamType(paramType);
            }
        }

        protected override IDBUtilities GetDBUtilities()
        {
            // A shared singleton. It also supplies the name quoting (GetObjectNameWithSeparator)
            // and table-name wrapping used throughout this class.
            return MySqlDButilities.Instance;
        }

        /// <summary>
        /// mysql默认是数据库默认编码，当由多个插件同时调用创建表的时候，长度会超过限制（高于767），导致报错，所以选择在开启innoDB索引前缀的配置下，不会出现异常的190
        /// </summary>
        public int DefaultMaxColumnLength => 190;

        /// <summary>
        /// Exposes the base class's dictionary directly, so changes made through either property
        /// are visible through the other.
        /// </summary>
        public IDictionary<string, string> CommonlyUsedStatements => BaseCommonlyStatements;

        /// <summary>
        /// A MySqlTranslator is constructed with the current context but not kept. The method
        /// returns the context itself cast to IFormulaSqlTranslator, which gives null if the
        /// context does not implement that interface.
        /// </summary>
        public IFormulaSqlTranslator GetTranslator()
        {
            new global::MySqlWrapper.MySqlTranslator(SqlTranslatorContext);
            return this.SqlTranslatorContext as IFormulaSqlTranslator;
        }

        public List<string> EnumerateDataSchemas()
        {
            //Mysql不支持schema
            return new List<string>();
        }

        /// <summary>
        /// Only parses the given string. The defaults that CreateConnection appends are not added
        /// here.
        /// </summary>
        public DbConnectionStringBuilder CreateConnectionStringBuilder(string connectionStr)
        {
            return new MySqlConnectionStringBuilder(connectionStr);
        }

        /// <summary>
        /// Returns empty because every schema argument is replaced with the current database name
        /// by EnsureTableSchema.
        /// </summary>
        public string GetDefaultTableSchema()
        {
            return "";
        }

        /// <summary>
        /// Each command comes from the shared connection and carries the transaction current at
        /// creation time. A command created before BeginTransaction therefore runs outside the
        /// transaction even if it is executed later.
        /// </summary>
        public override DbCommand CreateCommand()
        {
            var command = _mySqlConnection.CreateCommand();
            command.Transaction = _transaction;
            return command;
        }

        /// <summary>
        /// Returns the shared connection rather than a new one. Closing or disposing it affects
        /// every later call on this wrapper.
        /// </summary>
        public override DbConnection GetConnection()
        {
            return _mySqlConnection;
        }

        /// <summary>
        /// Lists foreign keys whose referenced table is in the current database. The first query
        /// joins REFERENTIAL_CONSTRAINTS to get the update and delete rules. The schema columns are
        /// null because this database has no separate schemas, and the database name is formatted
        /// straight into the query text.
        /// </summary>
        public override List<FgcRelationInfo> GetRelationTable()
        {
            var relationSql = @"SELECT 
                                a.TABLE_NAME as FKTable,
                                a.COLUMN_NAME as FKColumn,
                                null as FK_TABLE_SCHEMA,
                                a.CONSTRAINT_NAME as ConstraintName,
                                null as FK_NAME_SCHEMA,
                                a.REFERENCED_TABLE_NAME as PKTable,
                                a.REFERENCED_COLUMN_NAME as PKColumn,
                                null as PK_TABLE_SCHEMA,
                                b.UPDATE_RULE as UPDATE_RULE,
                                b.DELETE_RULE as DELETE_RULE
                                FROM
                                INFORMATION_SCHEMA.KEY_COLUMN_USAGE a join INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS b 
                                ON a.CONSTRAINT_NAME = b.CONSTRAINT_NAME
                                WHERE
                                REFERENCED_TABLE_SCHEMA = '{0}'";
            try
            {
                // ConvertToDbRelationInfo turns each result row, one per constrained column, into
                // relation info.
                return ConvertToDbRelationInfo(FillData(string.Format(relationSql, _databaseName)));
            }
            catch (Exception)
            {
                // UPDATE_RULE 和 DELETE_RULE 可能会因为权限问题无法读取，因此需要在提取关系时忽略这两个字段
                relationSql = @"SELECT 
                                a.TABLE_NAME as FKTable,
                                a.COLUMN_NAME as FKColumn,
                                null as FK_TABLE_SCHEMA,
                                a.CONSTRAINT_NAME as ConstraintName,
                                null as FK_NAME_SCHEMA,
                                a.REFERENCED_TABLE_NAME as PKTable,
                                a.REFERENCED_COLUMN_NAME as PKColumn,
                                null as PK_TABLE_SCHEMA,
                                '' as UPDATE_RULE,
                                '' as DELETE_RULE
                                FROM
                                INFORMATION_SCHEMA.KEY_COLUMN_USAGE a 
                                WHERE
                                REFERENCED_TABLE_SCHEMA = '{0}'";
                // This fallback runs after any exception from the first query, not only permission
                // errors. It returns empty strings for both rules, and an exception from this
                // second query propagates to the caller.
                return ConvertToDbRelationInfo(FillData(string.Format(relationSql, _databaseName)));
            }
        }

        /// <summary>
        /// The command must be a MySqlCommand. Any other command type becomes null through the as
        /// cast before it reaches the adapter.
        /// </summary>
        public override DbDataAdapter CreateAdapter(DbCommand cmd)
        {
            return new MySqlDataAdapter(cmd as MySqlCommand);
        }

        /// <summary>
        /// Ignores its argument and returns the current database name. GetDBAllTableInfo,
        /// GetTableDefine and the other metadata methods therefore query the database chosen at
        /// connection time or by UseDatabase.
        /// </summary>
        public override string EnsureTableSchema(string tableSchema)
        {
            return _databaseName;
        }

        /// <summary>
        /// Lists base tables through SHOW FULL TABLES, where the first result column holds the
        /// table name. A non-empty objName narrows the list to that exact name, and Schema is set
        /// to an empty string on each result.
        /// </summary>
        public List<DBTableInfo> GetDBAllTableInfo(string tableSchema = "", string objName = "")
        {
            tableSchema = EnsureTableSchema(tableSchema);
            var res = new List<DBTableInfo>();
            var tableData = GetObjectNames(tableSchema, "BASE TABLE", objName);
            foreach (DataRow dataRow in tableData.Rows)
            {
                res.Add(new DBTableInfo() { Name = dataRow[0] as string, DBType = DatabaseWrapperType, Schema = "" });
            }

            return res;
        }

        /// <summary>
        /// Same listing as for tables, but filtered to views. Every view is reported as updatable
        /// without checking the server.
        /// </summary>
        public List<DBViewInfo> GetDBAllViewInfo(string tableSchema = "", string objName = "")
        {
            tableSchema = EnsureTableSchema(tableSchema);

            var res = new List<DBViewInfo>();
            var tableData = GetObjectNames(tableSchema, "VIEW", objName);
            foreach (DataRow dataRow in tableData.Rows)
            {
                res.Add(new DBViewInfo() { Name = dataRow[0] as string, DBType = DatabaseWrapperType, IsUpdatable = true, Schema = "" });
            }

            return res;
        }

        /// <summary>
        /// The steps run in this order because each one refines the DataTable produced by
        /// GetTableBaseSchema. Nullability comes from the INFORMATION_SCHEMA rows, then keys and
        /// unique flags from DESC, then defaults and type metadata, and finally auto-increment
        /// flags and seeds. The column-editing methods use the result to restate a column's full
        /// definition.
        /// </summary>
        public override DataTable GetTableDefine(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // 获取验证信息
            var supportColumn = GetValidColumn(tableSchema, tableName);
            var tableSchemaDataTable = GetTableBaseSchema(tableSchema, tableName, supportColumn);
            // The name must be set here because AddDefaultValueAndColumnType uses schema.TableName
            // as the table filter in its query.
            tableSchemaDataTable.TableName = tableName;

            this.AddRequired(tableSchemaDataTable, supportColumn);
            this.AddUniqueAndPKConstraints(tableSchema, tableName, tableSchemaDataTable);
            this.AddDefaultValueAndColumnType(tableSchemaDataTable, tableSchema);
            this.AddAutoIncrement(tableSchemaDataTable, tableName, tableSchema);
            return tableSchemaDataTable;
        }

        public override bool IsTableExist(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // The listing is already filtered by exact name, and the case-insensitive comparison
            // then confirms a match.
            return GetDBAllTableInfo(tableSchema, tableName).Any(a => a.Name.Equals(tableName, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsViewExist(string tableSchema, string viewName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // Uses the same pattern as IsTableExist, applied to views.
            return GetDBAllViewInfo(tableSchema, viewName).Any(a => a.Name.Equals(viewName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Finds the row-version column in this order: the user-configured name from the cache,
        /// then a column named FGC_Rowversion in the table schema, then the first column whose
        /// DATA_TYPE is rowversion or timestamp. Each found name is cached. When nothing matches,
        /// an empty string is cached and null is returned.
        /// </summary>
        public override string GetTableRowVersionColumn(string tableName, string tableSchema, string rowVersionDataType = "timestamp")
        {
            var customColumnName = DataAccessUtilities.GetCachedUserRowVersionColumnName(tableName, tableSchema, ConnectionString, DatabaseWrapperType);
            // A cached value equal to this fixed string means the table has no row-version column.
            // An empty string is returned before any query runs.
            if (customColumnName == "C48E5782-387B-4222-AE86-62AA5C7621DC")
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(customColumnName))
            {
                return customColumnName;
            }

            if (GetDataTableSchema(tableName, tableSchema).Columns.IndexOf("FGC_Rowversion") > -1)
            {
                TableRowVersionColumnCache.SetCachedRowVersionColumn(ConnectionString, tableName, tableSchema, "FGC_Rowversion");
                return "FGC_Rowversion";
            }

            DataTable baseTable = new DataTable();
            using (var cmd = CreateCommand() as MySqlCommand)
            {
                cmd.Parameters.Add(new MySqlParameter("@p0", tableName));
                string sql = $@"SELECT TABLE_NAME , COLUMN_NAME , DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE (DATA_TYPE = 'rowversion' OR DATA_TYPE = 'timestamp') AND TABLE_NAME = @p0";
                // The schema filter is added only when the current database name is non-empty.
                var enSureSchema = EnsureTableSchema(tableSchema);
                if (!string.IsNullOrEmpty(enSureSchema))
                {
                    cmd.Parameters.Add(new MySqlParameter("@p1", enSureSchema));
                    sql += " AND TABLE_SCHEMA = @p1";
                }
                cmd.CommandText = sql;
                using (DbDataAdapter adapter = this.CreateAdapter(cmd))
                {
                    adapter.ForguncyFill(baseTable, this.Logs);
                }
            }

            //如果有这一列，则直接返回
            if (baseTable.Rows.Count > 0)
            {
                // When several timestamp columns qualify, the first row returned wins. The query
                // has no ORDER BY, so the row order is whatever the server returns.
                var name = baseTable.Rows[0]["COLUMN_NAME"].ToString();
                TableRowVersionColumnCache.SetCachedRowVersionColumn(ConnectionString, tableName, tableSchema, name);
                return name;
            }

            //返回空
            TableRowVersionColumnCache.SetCachedRowVersionColumn(ConnectionString, tableName, tableSchema, "");
            // The caller gets null here while the cache holds an empty string. The marker branch
            // above returns an empty string instead.
            return null;
        }

        /// <summary>
        /// The parameter type comes from the column's DataType string after the filter regex
        /// removes matching text. The cleaned string is parsed case-insensitively as a MySqlDbType
        /// name, so "longtext" gives LongText. A string such as "int", which names no member, and a
        /// null DataType both fail to parse, and the provider then infers the type from the value.
        /// </summary>
        public override DbParameter CreateDBDbParameter(string name, object value, ColumnInfo columnInfo)
        {
            var dbParam = new MySqlParameter(name, value);
            string str = columnInfo.DataType;
            if (str != null)
            {
                str = _dataTypeFilterRegex.Replace(str, string.Empty);
            }
            MySqlDbType myType;
            if (Enum.TryParse<MySqlDbType>(str, true, out myType))
            {
                dbParam.MySqlDbType = myType;
            }
            return dbParam;
        }

        /// <summary>
        /// Runs SHOW FULL TABLES for the database, filtered by TABLE_TYPE, which is "BASE TABLE" or
        /// "VIEW" from the callers. When objName is given, the result is also filtered by the name
        /// column.
        /// </summary>
        private DataTable GetObjectNames(string tableSchema, string typeName, string objName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string andLikeName = "";
            var parameters = new List<DbParameter>();
            if (!string.IsNullOrEmpty(objName))
            {
                // MySQL names the first column of SHOW FULL TABLES Tables_in_ followed by the
                // database name, so the filter column is built from the schema.
                andLikeName = $" and `tables_in_{tableSchema}`=@p0 ";
                parameters.Add(new MySqlParameter("@p0", objName));
            }
            string strSQL = $"SHOW FULL TABLES IN `{tableSchema}` WHERE `TABLE_TYPE` = @p2 {andLikeName};";
            parameters.Add(new MySqlParameter("@p2", typeName));

            return FillData(strSQL, null, parameters);
        }

        /// <summary>
        /// Returns one row per column in ordinal order, with name, data type, maximum length and
        /// IS_NULLABLE renamed to NULLABLE (YES or NO). AddRequired reads the nullability, and
        /// GetValideColumnSql builds the select list from the names.
        /// </summary>
        private DataTable GetValidColumn(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string strSQL = string.Format("SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH,IS_NULLABLE AS NULLABLE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = @p0 AND TABLE_NAME = @p1 ORDER BY ORDINAL_POSITION");
            var parameters = new List<DbParameter>();
            parameters.Add(new MySqlParameter("@p0", tableSchema));
            parameters.Add(new MySqlParameter("@p1", tableName));

            return FillData(strSQL, null, parameters);
        }

        /// <summary>
        /// Selects only the listed columns and fills the schema, not the rows. The result has one
        /// DataColumn per table column, typed by the provider.
        /// </summary>
        private DataTable GetTableBaseSchema(string tableSchema, string tableName, DataTable supportColumn)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string strSQL = "select " + GetValideColumnSql(supportColumn) + " from " + MySqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema);
            return FillTableSchema(strSQL, null);
        }

        /// <summary>
        /// Joins the quoted column names with commas and then trims the trailing comma, so two rows
        /// give "q1,q2" rather than "q1,q2,". With no metadata rows, or no COLUMN_NAME column, it
        /// returns "*".
        /// </summary>
        private string GetValideColumnSql(DataTable dt)
        {
            StringBuilder builder = new StringBuilder();
            if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("COLUMN_NAME"))
            {
                foreach (DataRow dataRow in dt.Rows)
                {
                    // 处理字段名无效问题，目前已知字段名都会报错
                    builder.Append(MySqlDButilities.Instance.GetObjectNameWithSeparator(dataRow["COLUMN_NAME"].ToString()));
                    builder.Append(",");
                }
            }
            else
            {
                builder.Append("*");
            }
            return builder.ToString().TrimEnd(',');
        }

        //获取NOT NULL信息
        private void AddRequired(DataTable schema, DataTable supportColumn)
        {
            // A column becomes non-nullable only if a metadata row has the same name, compared
            // case-sensitively, and NULLABLE "NO". Columns without such a row keep the nullability
            // the adapter gave them.
            foreach (var column in schema.Columns.Cast<DataColumn>())
            {
                DataRow supportDataRow = supportColumn.AsEnumerable().FirstOrDefault(row => column.ColumnName == row.Field<string>("COLUMN_NAME") && "NO" == row.Field<string>("NULLABLE"));
                if (supportDataRow != null)
                {
                    column.AllowDBNull = false;
                }
            }
        }

        //获取UNIQUE和PRIMARY KEY信息
        private void AddUniqueAndPKConstraints(string tableSchema, string tableName, DataTable schema)
        {
            // DESC reports PRI and UNI in its Key column. Primary-key columns are collected in the
            // schema's column order, and any key columns the adapter had already set are appended
            // if they are missing.
            var sqlName = MySqlDButilities.Instance.GetWrapperFullName(tableName, tableSchema);
            var tableIndexInfo = FillData($"DESC {sqlName}");
            var uniqueList = new List<string>();
            var primaryKeyList = new List<string>();
            foreach (DataRow dataRow in tableIndexInfo.Rows)
            {
                // Only the exact values UNI and PRI are acted on. Other Key values, such as MUL
                // for non-unique indexes, are ignored.
                if (dataRow["Key"]?.ToString() == "UNI")
                {
                    uniqueList.Add(dataRow["Field"].ToString());
                }
                if (dataRow["Key"]?.ToString() == "PRI")
                {
                    primaryKeyList.Add(dataRow["Field"].ToString());
                }
            }

            var primaryKeyColumns = new List<DataColumn>();
            foreach (DataColumn column in schema.Columns)
            {
                if (primaryKeyList.Contains(column.ColumnName))
                {
                    primaryKeyColumns.Add(column);
                }
            }
            // The existing key is merged rather than replaced, so key columns the adapter already
            // reported are kept.
            var oldPrimaryKey = schema.PrimaryKey;
            foreach (var column in oldPrimaryKey)
            {
                if (!primaryKeyColumns.Any(a => a.ColumnName == column.ColumnName))
                {
                    primaryKeyColumns.Add(column);
                }
            }
            // Assigning PrimaryKey makes ADO.NET mark those columns non-null and add a unique
            // constraint. For a single-column key, that column reports Unique below and is tagged
            // as unique, while columns of a composite key are not.
            schema.PrimaryKey = primaryKeyColumns.ToArray();

            foreach (DataColumn dataColumn in schema.Columns)
            {
                if (uniqueList.Contains(dataColumn.ColumnName))
                {
                    // This extended property is the marker other code reads for uniqueness. Both
                    // DESC UNI columns and columns the DataTable already treats as unique receive
                    // it.
                    dataColumn.ExtendedProperties["ForguncyUnique"] = "true";
                }
                else
                {
                    if (dataColumn.Unique)
                    {
                        dataColumn.ExtendedProperties["ForguncyUnique"] = "true";
                    }
                }
            }
        }

        /// <summary>
        /// Uses SHOW INDEXES for one column. PrimaryKey keeps only the PRIMARY index, and Unique
        /// keeps only non-primary indexes with NON_UNIQUE = 0. Any other constraint type adds no
        /// filter and returns every index on the column. The table name is placed between backticks
        /// in the SQL.
        /// </summary>
        private DataTable GetAllSpecificConstraint(MysqlWrapperConstraintType constraintType, string tableSchema, string tableName, string columnName)
        {
            string strSQL = "SHOW INDEXES FROM `" + tableName + "` WHERE COLUMN_NAME = @p0 ";
            var parms = new List<DbParameter> { new MySqlParameter("@p0", columnName) };
            if (constraintType == MysqlWrapperConstraintType.PrimaryKey)
            {
                strSQL += " AND KEY_NAME = 'PRIMARY'";
            }
            else if (constraintType == MysqlWrapperConstraintType.Unique)
            {
                strSQL += " AND KEY_NAME != 'PRIMARY' AND NON_UNIQUE = 0";
            }

            return FillData(strSQL, null, parms);
        }

        //获取默认值以及各列数据类型信息
        private void AddDefaultValueAndColumnType(DataTable schema, string tableSchema)
        {
            // Reads defaults and type metadata for every column of the table, then updates each
            // DataColumn with an exactly matching name. Defaults are skipped for columns already
            // marked auto-increment, while the type information is applied to all matched columns.
            tableSchema = EnsureTableSchema(tableSchema);
            // The CHARACTER_LENGTH column starts as an empty literal so that AddColumnType has a
            // field to fill from CHAR_LENGTH before the row is passed to SetColumnDBType.
            var strSQL = "Select COLUMN_NAME,COLUMN_DEFAULT AS DATA_DEFAULT, DATA_TYPE,'' AS CHARACTER_LENGTH,\r\n" +
                                     "\t\t\t\t\tCHARACTER_MAXIMUM_LENGTH AS CHAR_LENGTH,NUMERIC_PRECISION,NUMERIC_SCALE,DATETIME_PRECISION from INFORMATION_SCHEMA.COLUMNS where TABLE_SCHEMA = @p0 AND TABLE_NAME = @p1 ";
            var parms = new List<DbParameter>();
            parms.Add(new MySqlParameter("@p0", tableSchema));
            parms.Add(new MySqlParameter("@p1", schema.TableName));
            DataTable mysqlSchema = FillData(strSQL, null, parms);

            foreach (var column in schema.Columns.Cast<DataColumn>())
            {
                var dataColumnRow = mysqlSchema.AsEnumerable().FirstOrDefault(r => r.Field<string>("COLUMN_NAME") == column.ColumnName);
                if (dataColumnRow != null)
                {
                    if (!column.AutoIncrement)
                    {
                        AddDefaultValue(column, dataColumnRow["DATA_DEFAULT"]);
                    }
                    // 添加数据类型信息
                    AddColumnType(column, dataColumnRow);
                }
            }
        }

        /// <summary>
        /// Converts the raw server default into the column's DataType. A DateTime default of
        /// exactly "0000-00-00 00:00:00.000000" becomes DateTime.MinValue. A default without the
        /// fractional part does not match and is passed on as a string. Binary columns get no
        /// default, and other string defaults go through GetDefaultValueShowStr first.
        /// </summary>
        private void AddDefaultValue(DataColumn column, object defaultValue)
        {
            try
            {
                // The raw value is stored before any conversion, so it is kept even when a later
                // step throws.
                column.ExtendedProperties["LinkedDBColumnDefaultValue"] = defaultValue;
                if (column.DataType == typeof(DateTime) && defaultValue != null && defaultValue.ToString() == "0000-00-00 00:00:00.000000")
                {
                    defaultValue = DateTime.MinValue;
                }
                else if (column.DataType == typeof(byte[]))
                {
                    defaultValue = null;
                }
                else
                {
                    if (defaultValue is string sValue)
                    {
                        defaultValue = MySqlDButilities.Instance.GetDefaultValueShowStr(sValue);
                    }
                }

                column.DefaultValue = ForguncyCoreUtilities.SuperConverter.Convert(defaultValue, column.DataType);
            }
            catch (Exception e)
            {
                // Logged as a warning and swallowed. One default that cannot be converted leaves
                // that column's DefaultValue unchanged without stopping GetTableDefine.
                Logger.Exception(e, nameof(AddDefaultValue), Microsoft.Extensions.Logging.LogLevel.Warning);
            }
        }

        /// <summary>
        /// Adjusts the metadata row before SetColumnDBType reads it. The type names are compared
        /// exactly, so only these lowercase spellings match. Plain "text" is not in the blob/text
        /// list and keeps its length, and a varchar(50) keeps 50.
        /// </summary>
        private void AddColumnType(DataColumn column, DataRow dr)
        {
            var columnType = dr["DATA_TYPE"];
            if (columnType != null && columnType != DBNull.Value)
            {
                // The length is copied for every type first and then cleared for the blob and text
                // kinds listed below.
                dr["CHARACTER_LENGTH"] = dr["CHAR_LENGTH"];
                var sValue = columnType.ToString();
                if (sValue == "blob"
                     || sValue == "longblob"
                     || sValue == "longtext"
                     || sValue == "mediumblob"
                     || sValue == "mediumtext"
                     || sValue == "tinyblob"
                     || sValue == "tinytext"
                )
                {
                    dr["CHARACTER_LENGTH"] = DBNull.Value;
                }
                else if (sValue == "datetime")
                {
                    // Datetime columns always report precision 0, whatever fractional digits they
                    // declare. Timestamp and time columns keep the server's value.
                    dr["DATETIME_PRECISION"] = 0;
                }
                else if (sValue == "double")
                {
                    //精度和小数位数需要设置为0，因为：在MySql中，浮点数的最大精度是由其内部数据类型（DOUBLE）决定的，通常为 15 或 16 位数字。
                    //例子：mysql中建表 `CREATE TABLE IF NOT EXISTS `XXX`.`XXX`( `ID` double(1,0) , `Name` double(1,0))` ，两个字段的精度、小数位数都会变为15位、0位，而double的范围是-2147483648.999999～2147483648.999999
                    //导致重新在其他地方建表或者在映射一起的更新表的时候双精度不匹配
                    dr["NUMERIC_PRECISION"] = 0;
                    dr["NUMERIC_SCALE"] = 0;
                }
            }
            // Called even when DATA_TYPE is null, in which case the row is passed on unchanged.
            column.SetColumnDBType(dr);
        }

        /// <summary>
        /// DESC's Extra column marks auto-increment columns, and each DESC row sets the flag to
        /// true or false explicitly. The table's AUTO_INCREMENT value is the next id, so a table
        /// whose next id is 42 gives every auto-increment column a seed of 42 and a step of 1.
        /// </summary>
        private void AddAutoIncrement(DataTable table, string tableName, string tableSchema)
        {
            var sqlName = MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName);
            var tableIndexInfo = FillData($"DESC {sqlName}");
            foreach (DataRow dataRow in tableIndexInfo.Rows)
            {
                // Extra is lowercased first, so the case of the text does not matter.
                var isIdentity = (dataRow["Extra"] as string).ToLowerInvariant().Contains("auto_increment");
                var fieldName = dataRow["Field"] as string;
                // The DESC table name is not qualified, so it resolves against the connection's
                // current database.
                table.Columns[fieldName].AutoIncrement = isIdentity;
            }

            //获取自增的初始位置
            string strSQL = "SELECT AUTO_INCREMENT FROM information_schema.TABLES WHERE TABLE_SCHEMA = @p0 AND TABLE_NAME = @p1";
            var parameters = new List<DbParameter>();
            parameters.Add(new MySqlParameter("@p0", tableSchema));
            parameters.Add(new MySqlParameter("@p1", tableName));
            var data = FillData(strSQL, null, parameters);
            long seedValue = 0;
            // Requires exactly one row. AUTO_INCREMENT is NULL for tables without an
            // auto-increment column; ToString then gives "", the parse fails and the seeds stay
            // unchanged.
            if (data.Rows.Count == 1 && long.TryParse(data.Rows[0]["AUTO_INCREMENT"].ToString(), out seedValue))
            {
                foreach (var column in table.Columns.Cast<DataColumn>())
                {
                    if (column.AutoIncrement)
                    {
                        column.AutoIncrementSeed = seedValue;
                        column.AutoIncrementStep = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Fills only the schema of the query's result, never its rows. A null result from
        /// ForguncyFillSchema becomes an empty DataTable, so callers never receive null. The
        /// command and adapter are disposed when the method returns.
        /// </summary>
        public DataTable FillTableSchema(string selectStr, IEnumerable<DbParameter> parameters)
        {
            var supportSchema = new DataTable();
            using var cmd = CreateCommand() as MySqlCommand;
            cmd.CommandText = selectStr;
            if (parameters != null)
            {
                cmd.Parameters.AddRange(parameters.ToArray());
            }
            using var adaptor = CreateAdapter(cmd);
            supportSchema = adaptor.ForguncyFillSchema(supportSchema, SchemaType.Source, this.Logs);
            if (supportSchema == null)
            {
                return new DataTable();
            }

            return supportSchema;
        }

        /// <summary>
        /// Adds no MySQL-specific behaviour and passes straight to the base implementation.
        /// </summary>
        public override async Task DeleteRowAsync(string tableSchema, string tableName, List<Dictionary<string, object>> query)
        {
            await base.DeleteRowAsync(tableSchema, tableName, query);
        }

        /// <summary>
        /// Builds one INSERT from the dictionary with InsertValuesSqlBuilder, runs it, and records
        /// the id generated by the server along with the values used. Because the command comes
        /// from CreateCommand, it joins any transaction already begun.
        /// </summary>
        public override async Task InsertRowAsync(string tableSchema, string tableName, Dictionary<string, object> rowValue, Dictionary<string, string> typeDic)
        {
            using (var command = CreateCommand() as MySqlCommand)
            {
                // Runs before the builder reads the dictionary, so the removed entries appear in
                // neither the column list nor the parameters.
                RemoveRowVersionColumn(rowValue);
                InsertValuesSqlBuilder sqlBuilder = new InsertValuesSqlBuilder(tableName, rowValue);
                command.CommandText = sqlBuilder.GetInsertValuesSqlBuilder();
                sqlBuilder.GetInsertValuesParameters(command.Parameters);
                await command.ForguncyExecuteNonQueryAsync(this.Logs);
                // Both properties are overwritten on every call. After a multi-row insert they
                // describe the last row only.
                this.LastInsertId = command.LastInsertedId;
                this.LastInsertValues = rowValue;
            }
        }

        /// <summary>
        /// Inserts the rows one at a time inside a transaction and returns null on success. On any
        /// exception it logs the error, rolls back and returns the exception message instead of
        /// throwing. The identity switch calls have no effect here because
        /// SwitchIdentityInsertSetting is empty.
        /// </summary>
        protected override async Task<string> InsertRowsAsync(string tableSchema, string tableName,
            List<Dictionary<string, object>> rowValues,
            Dictionary<string, string> typeDic, bool isSwitchIdentitySetting = false, bool isIdentityInsertOn = true)
        {
            // The new transaction is stored in the field, so the commands that InsertRowAsync
            // creates pick it up.
            BeginTransaction();
            try
            {
                if (isSwitchIdentitySetting)
                {
                    SwitchIdentityInsertSetting(isIdentityInsertOn, tableSchema, tableName);
                }

                try
                {
                    foreach (Dictionary<string, object> rowValue in rowValues)
                    {
                        // Each insert is awaited before the next one starts. The rows therefore go
                        // out in list order, one at a time, over the shared connection.
                        await Task.Run(async () =>
                        {
                            await this.InsertRowAsync(tableSchema, tableName, rowValue, typeDic);
                        });
                    }
                }
                finally
                {
                    // Runs whether or not an insert failed, and before the catch block rolls back.
                    if (isSwitchIdentitySetting)
                    {
                        SwitchIdentityInsertSetting(false, tableSchema, tableName);
                    }
                }

                CommitTransaction();
                return null;
            }
            catch (Exception e)
            {
                Logger.Exception(e);
                RollbackTransaction();
                return e.Message;
            }
        }

        /// <summary>
        /// Builds the SET clause from newValues and the WHERE clause from queryInfo, then returns
        /// the affected-row count. Only dataTable.TableName is used from the table. The row-version
        /// entries are removed from newValues first, as in InsertRowAsync.
        /// </summary>
        public override async Task<int> UpdateRowAsync(DataTable dataTable, Dictionary<string, object> newValues, List<Dictionary<string, object>> queryInfo, string tableSchema = null)
        {

            using (var command = CreateCommand() as MySqlCommand)
            {
                RemoveRowVersionColumn(newValues);
                string builder = new CreateValuesSqlBuilder(newValues).GetColumnValueSqlWithQuote(isParameterList: true);
                // This builder adds its WHERE parameters straight to command.Parameters. The
                // SET-value parameters are added afterwards by UpdateSqlBuilder.
                string querysqlsqlBuilder = new CreateQuerySqlBuilder(queryInfo).GetQuerySqlWithQuote(command.Parameters);
                UpdateSqlBuilder sqlBuilder = new UpdateSqlBuilder(dataTable.TableName,
                    builder,
                    querysqlsqlBuilder, new CreateValuesSqlBuilder(newValues).GetValuesParameter());
                command.CommandText = sqlBuilder.GetUpdateSql();
                sqlBuilder.GetInsertValuesParameters(command.Parameters);
                return await command.ForguncyExecuteNonQueryAsync(this.Logs);
            }
        }

        /// <summary>
        /// Because this body is empty, the isSwitchIdentitySetting branches in InsertRowsAsync
        /// change nothing on this database.
        /// </summary>
        public override void SwitchIdentityInsertSetting(bool Open, string tableSchema, string tableName, List<string> columnNames = null)
        {
            //mysql 无法关闭自增
        }

        /// <summary>
        /// Reads the "Create Procedure" column of SHOW CREATE PROCEDURE; DataRow name lookup
        /// ignores case, so the uppercase key matches it. The text is trimmed, split on
        /// Environment.NewLine with empty lines dropped, and rejoined, so "A\r\n\r\nB" on Windows
        /// becomes "A\r\nB". The procedure is looked up in the current database, and a missing row
        /// throws.
        /// </summary>
        public string GetStoredProcedureCreateSql(string schema, string storedProcedureName)
        {
            var sql = "SHOW CREATE PROCEDURE " + MySqlDButilities.Instance.GetObjectNameWithSeparator(storedProcedureName);
            var createSql = FillData(sql).Rows[0]["CREATE PROCEDURE"].ToString().Trim().Split(new String[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(Environment.NewLine, createSql);
        }

        /// <summary>
        /// Gets one row per procedure parameter, ordered by procedure name and then position, and
        /// groups the rows by name into FgcStoredProcedureInfo objects. The name fills every name
        /// field and Schema is null. The LEFT JOIN keeps procedures without parameters, which end
        /// up with an empty parameter list.
        /// </summary>
        public List<FgcStoredProcedureInfo> GetStoredProcedureInfos(string tableSchema = "")
        {
            var dic = new Dictionary<string, List<FgcParameterInfo>>();

            string sql;
            List<DbParameter> paras;
            // The main version is the leading number of the server version, so "8.0.36" gives 8
            // and selects the ROUTINES query, while "5.7.44" gives 5 and selects the mysql.proc
            // query.
            if (GetMySQLMainVersion() >= 8)
            {
                sql = GetStoreProcedureInfosSQLFromRoutines(out paras);
            }
            else
            {
                sql = GetStoreProcedureInfosSQL(out paras);
            }

            var data = FillData(sql, parameters: paras);
            foreach (DataRow r in data.Rows)
            {
                var name = r["Name"]?.ToString();
                var parName = r["ParName"]?.ToString();
                var seq = r["Sequence"]?.ToString();
                var inOut = r["InOut"]?.ToString();
                var dataType = r["DataType"]?.ToString();
                // A row without a procedure name is skipped entirely.
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                if (!dic.ContainsKey(name))
                {
                    dic[name] = new List<FgcParameterInfo>();
                }

                // A parameterless procedure produces one row with a null parameter name from the
                // LEFT JOIN. By this point it is already registered with an empty list, so the
                // loop moves on.
                if (string.IsNullOrEmpty(parName))
                {
                    continue;
                }

                var par = new FgcParameterInfo();
                par.Name = parName;
                if(!string.IsNullOrEmpty(dataType))
                {
                    par.DataType = dataType;
                }
                if (!string.IsNullOrEmpty(seq))
                {
                    par.Sequence = int.Parse(seq);
                }
                // The mode is compared in lowercase against in, out and inout. Any other value is
                // mapped to ReturnValue.
                if (inOut.ToLowerInvariant() == "in")
                {
                    par.ParDirection = ParameterDirection.Input;
                }
                else if (inOut.ToLowerInvariant() == "out")
                {
                    par.ParDirection = ParameterDirection.Output;
                }
                else if (inOut.ToLowerInvariant() == "inout")
                {
                    par.ParDirection = ParameterDirection.InputOutput;
                }
                else
                {
                    par.ParDirection = ParameterDirection.ReturnValue;
                }

                dic[name].Add(par);
            }

            // With no procedures an empty list is returned. Otherwise there is one result per
            // distinct procedure name.
            if (dic.Count > 0)
            {
                return dic.Select(i =>
                {
                    return new FgcStoredProcedureInfo()
                    {
                        Name = i.Key,
                        Schema = null,
                        NameWithSchema = i.Key,
                        Parameters = i.Value,
                        SpecificName = i.Key,
                        DisplayName = i.Key
                    };
                }).ToList();
            }
            return new List<FgcStoredProcedureInfo>();
        }

        /// <summary>
        /// Runs the procedure by name with no timeout. Each parameter is added by name with its
        /// direction, and its value passes through GetParValue, with null sent as DBNull. The rows
        /// of the first result set are copied into a DataTable of object-typed columns. Every
        /// parameter that is not input-only is returned with the value the command holds after
        /// execution.
        /// </summary>
        public async Task<IStoredProcedureResult> ExecuteStoredProcedureAsync(string tableSchema, string name, List<FgcStoredProcedureParameter> parList)
        {
            using (var command = CreateCommand() as MySqlCommand)
            {
                command.CommandType = CommandType.StoredProcedure;
                //命令执行时间无限，（用商店类型时，由它返回出错信息，不然会出 Micorsoft.Data.SqlClient.SqlException: '执行超时已到。   超时时段已到，尽管操作并未完成。操作已终止。'）
                command.CommandTimeout = 0;
                command.CommandText = name;
                foreach (var par in parList)
                {
                    // AddWithValue infers the parameter type from the value's runtime type.
                    command.Parameters.AddWithValue(par.Name, GetParValue(par) ?? DBNull.Value);
                    command.Parameters[par.Name].Direction = par.Direction;
                }

                var res = new DataTable();
                using (var areader = await command.ForguncyExecuteReaderAsync(this.Logs))
                {
                    // When the result has no rows, not even the column names are copied, so an
                    // empty result has zero columns.
                    if (areader.HasRows)
                    {
                        //设置返回结果列名
                        for (int i = 0; i < areader.FieldCount; i++)
                        {
                            // Columns are typed as object, so any provider value fits without
                            // conversion.
                            res.Columns.Add(areader.GetName(i), typeof(object));
                        }

                        //添加返回结果
                        while (await areader.ReadAsync())
                        {
                            var row = res.NewRow();
                            for (int i = 0; i < areader.FieldCount; i++)
                            {
                                row[i] = areader.GetValue(i);
                            }

                            res.Rows.Add(row);
                        }
                    }
                }

                // The output values are read only after the reader's using block has closed it.
                List<FgcStoredProcedureParameter> resParlist = new List<FgcStoredProcedureParameter>();
                foreach (var par in parList)
                {
                    if (par.Direction != ParameterDirection.Input)
                    {
                        // The parameter is cloned, so the caller's list keeps its original values.
                        var resPar = par.Clone() as FgcStoredProcedureParameter;
                        resPar.Value = command.Parameters[resPar.Name].Value;
                        resParlist.Add(resPar);
                    }
                }
                return new FgcStoredProcedureResult() { Result = res, Parameters = resParlist?.ToArray() };
            }
        }

        /// <summary>
        /// Takes the first dot-separated part of ServerVersion: "5.7.44-log" gives "5", which
        /// parses to 5. A version string whose first part is not a whole number makes int.Parse
        /// throw.
        /// </summary>
        private int GetMySQLMainVersion()
        {
            return int.Parse(_mySqlConnection.ServerVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[0]);
        }

        /// <summary>
        /// Reads procedures from mysql.proc and left-joins information_schema.parameters. Both
        /// parameters hold the current database name, one for each filter.
        /// </summary>
        private string GetStoreProcedureInfosSQL(out List<DbParameter> paras)
        {
            paras = new List<DbParameter>
            {
                new MySqlParameter("@p0", _databaseName),
                new MySqlParameter("@p1", _databaseName)
            };

            //5.7的语法
            var sql = "\r\n\t\t\t\tSELECT\r\n\t\t\t\t\ta.NAME AS NAME,\r\n\t\t\t\t\tb.parameter_name AS ParName,\r\n\t\t\t\t\tb.ordinal_position AS Sequence,\r\n\t\t\t\t\tb.parameter_mode AS 'InOut',\r\n\t\t\t\t\tb.data_type AS DataType \r\n\t\t\t\tFROM\r\n\t\t\t\t\tmysql.proc AS a\r\n\t\t\t\t\tLEFT JOIN ( SELECT * FROM information_schema.parameters AS c WHERE c.`SPECIFIC_SCHEMA` = @p0 ) AS b ON a.`name` = b.specific_name \r\n\t\t\t\tWHERE\r\n\t\t\t\t\ta.`type` = 'PROCEDURE' \r\n\t\t\t\t\tAND a.`db` = @p1 \r\n\t\t\t\tORDER BY\r\n\t\t\t\t\ta.NAME,\r\n\t\t\t\t\tb.ordinal_position;";
            return sql;
        }

        /// <summary>
        /// Uses information_schema.ROUTINES with the parameters joined on SPECIFIC_NAME. The same
        /// database name fills both filters.
        /// </summary>
        private string GetStoreProcedureInfosSQLFromRoutines(out List<DbParameter> paras)
        {
            paras = new List<DbParameter>
            {
                new MySqlParameter("@p0", _databaseName),
                new MySqlParameter("@p1", _databaseName)
            };

            var sql = "SELECT r.ROUTINE_NAME AS NAME, p.PARAMETER_NAME AS ParName, p.ORDINAL_POSITION AS Sequence, p.PARAMETER_MODE AS 'InOut', p.DATA_TYPE AS DataType FROM information_schema.ROUTINES AS r LEFT JOIN ( SELECT * FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = @p0 ) AS p ON r.SPECIFIC_NAME = p.SPECIFIC_NAME WHERE r.ROUTINE_TYPE = 'PROCEDURE' AND r.ROUTINE_SCHEMA = @p1 ORDER BY NAME, Sequence";
            return sql;
        }

        /// <summary>
        /// Converts the value to DateTime when the parameter's DataType, lowercased, equals
        /// timestamp, date, time, datetime or newdate. "DATETIME" therefore matches, and a time
        /// parameter also becomes a DateTime. A null DataType matches none of these, and the value
        /// is returned unchanged.
        /// </summary>
        private object GetParValue(IStoredProcedureParameter par)
        {
            var limit = par.DataType?.ToLower();
            if (limit == MySqlDbType.Timestamp.ToString().ToLower() || limit == MySqlDbType.Date.ToString().ToLower() || limit == MySqlDbType.Time.ToString().ToLower() || limit == MySqlDbType.DateTime.ToString().ToLower() || limit == MySqlDbType.Newdate.ToString().ToLower())
            {
                return SuperConverter.Convert(par.Value, typeof(DateTime));
            }
            return par.Value;
        }

        /// <summary>
        /// Starts the transaction on the shared connection, with the isolation level when one is
        /// given and the provider default otherwise. Only one transaction is tracked, because each
        /// call overwrites the field.
        /// </summary>
        public override void BeginTransaction(IsolationLevel? isolationLevel = null, bool closeFk = false)
        {
            if (isolationLevel.HasValue)
            {
                _transaction = _mySqlConnection.BeginTransaction(isolationLevel.Value);
            }
            else
            {
                _transaction = _mySqlConnection.BeginTransaction();
            }
        }

        /// <summary>
        /// Does nothing when no transaction is active. Clearing the field afterwards makes later
        /// commands from CreateCommand run outside any transaction.
        /// </summary>
        public override void CommitTransaction()
        {
            if (_transaction != null)
            {
                _transaction.Commit();
                _transaction.Dispose();
                _transaction = null;
            }
        }

        /// <summary>
        /// Expects an active transaction. Unlike CommitTransaction, it does not check the field for
        /// null.
        /// </summary>
        public override void RollbackTransaction()
        {
            _transaction.Rollback();
            _transaction.Dispose();
            _transaction = null;
        }

        /// <summary>
        /// Each dictionary entry becomes a MySqlParameter through CreateParameter. A null
        /// dictionary passes a null parameter array on to DoSqlExecutionAsync.
        /// </summary>
        public Task<object> ExecuteSqlAsync(string sqlStatement, IDictionary<string, (object, int?)> parameters, int secondTimeout)
        {
            var paras = parameters?.Select(CreateParameter).ToArray();
            return DoSqlExecutionAsync(sqlStatement, paras, secondTimeout);
        }

        /// <summary>
        /// MySQL errors are rethrown as FgcDbException with the text "&gt; N - M", where N is the
        /// server error number and M its message. Other DbExceptions are rethrown as they are.
        /// </summary>
        protected override void SqlErrorHandler(DbException dbEx)
        {
            if (dbEx is MySqlException mysqlEx)
            {
                throw new FgcDbException($"> {mysqlEx.Number} - {mysqlEx.Message}");
            }
            throw dbEx;
        }

        /// <summary>
        /// When a type code is given, it is cast to MySqlDbType and the value goes through
        /// ConvertParameterValue for that type. Without a type code, the provider infers the type
        /// from the raw value.
        /// </summary>
        private MySqlParameter CreateParameter(KeyValuePair<string, (object, int?)> item)
        {
            if (item.Value.Item2 != null)
            {
                var par = new MySqlParameter(item.Key, (MySqlDbType)item.Value.Item2.Value)
                {
                    Value = ConvertParameterValue(item.Value.Item1, item.Key, item.Value.Item2.Value)
                };

                return par;
            }

            return new MySqlParameter(item.Key, item.Value.Item1);
        }

        /// <summary>
        /// Builds and runs the CREATE TABLE SQL from the DataTable and options. When the options
        /// request it, an index on FGC_UpdateHelp is then added. A failure there is only logged, so
        /// the table stays created.
        /// </summary>
        public override void CreateTable(string tableSchema, DataTable dataTable, FgcCreateTableOptions options = null, CreateObjectOption createObjectOption = CreateObjectOption.CreateTableIfNotExists|CreateObjectOption.CreateIndexIfNotExists)
        {
            var sql = TableSqlBuilder.GetCreateTableSql(dataTable, options);
            ExecuteNonQueryCommand(sql);
            if (options!=null && options.AutoCreateUpdateHelpColumn)
            {
                try
                {
                    AddOrUpdateTableIndexes(tableSchema, dataTable.TableName, FgcDBNameManager.UpdateHelpColumnTableIndexName, Enumerable.Repeat(new DBIndexColumn() { ColumnName = "FGC_UpdateHelp" }, 1), false);
                }
                catch (Exception e)
                {
                    Logger.Exception(e);
                }
            }
        }

        /// <summary>
        /// After the DROP, the cached schema for the table name is refreshed so that later lookups
        /// do not see the removed table.
        /// </summary>
        public void DeleteTable(string tableSchema, string tableName)
        {
            var sql = TableSqlBuilder.GetDropTableSql(tableName);
            ExecuteNonQueryCommand(sql);
            this.UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// The statement runs only when the builder returns SQL, but the cache is refreshed for
        /// both the old and the new name in either case.
        /// </summary>
        public void RenameTable(string tableSchema, string oldName, string newName)
        {
            var sql = TableSqlBuilder.GetRenameTableSql(oldName, newName);
            if (!string.IsNullOrEmpty(sql))
            {
                ExecuteNonQueryCommand(sql);
            }

            this.UpdateTableSchemaCache(oldName, tableSchema);
            this.UpdateTableSchemaCache(newName, tableSchema);
        }

        /// <summary>
        /// The check query's first cell is read as a count. A count above zero, for example "1",
        /// sends the drop and create SQL together as a single command. Zero or a non-numeric value
        /// sends only the create SQL, with null replaced by an empty string.
        /// </summary>
        public void AddOrUpdateTableIndexes(string tableSchema, string tableName, string indexName, IEnumerable<DBIndexColumn> indexColumns, bool isUnique = false)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            var createSql = TableSqlBuilder.GetCreateNonclusteredIndexesSql(tableSchema, tableName, indexName, indexColumns.Select(ic => ic.ColumnName).ToList(), isUnique);
            var dropSql = TableSqlBuilder.GetDropIndexSql(tableSchema, tableName, indexName);
            var checkSql = TableSqlBuilder.GetCheckIndexSql(tableSchema, tableName, indexName);
            var res = FillData(checkSql);
            if (int.TryParse(res.Rows[0][0]?.ToString(), out int checkCount) && checkCount > 0)
            {
                ExecuteNonQueryCommand(dropSql + createSql);
            }
            else
            {
                ExecuteNonQueryCommand(createSql??string.Empty);
            }
        }

        /// <summary>
        /// Builds the CREATE VIEW from the name and body and runs it. The schema and the check flag
        /// do not change the SQL produced.
        /// </summary>
        public void CreateView(string tableSchema, string viewName, string sqlBody, bool isNeedCheckView = true)
        {
            var viewSqlBuilder = new ViewSqlBuilder();
            var sql = viewSqlBuilder.GetCreateViewSql(viewName, sqlBody);
            this.ExecuteNonQueryCommand(sql);
        }

        public void DeleteView(string tableSchema, string viewName)
        {
            var viewSqlBuilder = new ViewSqlBuilder();
            var sql = viewSqlBuilder.GetDropViewSql(viewName);
            this.ExecuteNonQueryCommand(sql);
        }

        /// <summary>
        /// Checks the new body first by creating a temporary view with a fixed name, removing any
        /// copy left from an earlier run beforehand. If that creation throws, the error propagates
        /// after cleanup and the old view is left as it was. Only after a successful check do the
        /// migrate statements run.
        /// </summary>
        public void EditView(string tableSchema, string oldViewName, string newViewName, string newSqlBody, bool isNeedCheckView)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // 先根据新的 sql 创建一个临时视图
            // 如果这一步失败，那么代表新语句有问题，直接弹错误，避免下一步先删掉了 oldViewName 导致数据有损失
            const string tempViewName = "BB5D37EAD05143DA909EADF316BE82";

            try
            {
                // 防止直接打断点工作，导致此视图没有被删除，再次编辑的时候会报错
                if (IsViewExist(tableSchema, tempViewName))
                {
                    DeleteView(tableSchema, tempViewName);
                }

                this.CreateView(tableSchema, tempViewName, newSqlBody, isNeedCheckView);
            }
            finally
            {
                // This runs on both success and failure, so the temporary view is dropped in
                // either case.
                if (IsViewExist(tableSchema, tempViewName))
                {
                    DeleteView(tableSchema, tempViewName);
                }
            }

            var viewSqlBuilder = new ViewSqlBuilder();
            // 删除旧的视图
            var migrateSqlCol = viewSqlBuilder.GetMigrateViewSql(oldViewName, newViewName, newSqlBody);
            // The statements run in the order ViewSqlBuilder returns them. If one fails, those
            // before it have already taken effect.
            foreach (string sql in migrateSqlCol)
            {
                this.ExecuteNonQueryCommand(sql);
            }
        }

        /// <summary>
        /// SHOW CREATE VIEW returns the full CREATE statement in its "Create View" column.
        /// GetPureViewSelectSql extracts the SELECT part from it.
        /// </summary>
        public string GetViewSelectSql(string tableSchema, string viewName)
        {
            var sql = "SHOW CREATE VIEW " + MySqlDButilities.Instance.GetObjectNameWithSeparator(viewName);
            var res = this.FillData(sql);
            var row = res.Rows[0];
            var viewDefinition = row["Create View"].ToString();
            return this.GetPureViewSelectSql(viewDefinition);
        }

        /// <summary>
        /// Only the name, data type and MaxLength are copied into a new column. Nullability,
        /// uniqueness, defaults and auto-increment on the given column are not passed to the SQL
        /// builder.
        /// </summary>
        public void AddColumn(string tableSchema, string tableName, DataColumn column)
        {
            var viewSqlBuilder = new AlterTableColumnSqlBuilder();
            DataColumn targetColumn = new DataColumn(column.ColumnName) { DataType = column.DataType, MaxLength = column.MaxLength };

            var sql = viewSqlBuilder.GetAddColumnSql(tableName, targetColumn, true);
            this.ExecuteNonQueryCommand(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// Loads the column's current definition so that the change statement restates its type and
        /// settings under the new name. GetDataColumn throws FgcDbException when the old name does
        /// not exist.
        /// </summary>
        public void ChangeColumnName(string tableSchema, string tableName, string oldName, string newName)
        {
            var columnDataColumn = GetDataColumn(tableSchema, tableName, oldName);
            columnDataColumn.ColumnName = newName;
            var alterTableColumnSqlBuilder = new AlterTableColumnSqlBuilder();
            var sql = alterTableColumnSqlBuilder.GetChangeColumnSql(tableName, oldName, columnDataColumn);
            this.ExecuteNonQueryCommand(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// The new column keeps the old column's unique flag, nullability and auto-increment. Its
        /// default value and length are not carried over from the old definition.
        /// </summary>
        public void ChangeColumnType(string tableSchema, string tableName, string columnName, Type type)
        {
            var oldType = GetDataColumn(tableSchema, tableName, columnName);
            var newType = new DataColumn(columnName, type);
            newType.SetUnique(oldType.GetUnique());
            newType.AllowDBNull = oldType.AllowDBNull;
            newType.AutoIncrement = oldType.AutoIncrement;
            var alterTableColumnSqlBuilder = new AlterTableColumnSqlBuilder();
            var sql = alterTableColumnSqlBuilder.GetChangeColumnSql(tableName, columnName, newType);
            this.ExecuteNonQueryCommand(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// Returns without running anything when the current column type does not support a length
        /// change.
        /// </summary>
        public void ChangeColumnLength(string tableSchema, string tableName, string columnName, string length)
        {
            var dataColumn = GetDataColumn(tableSchema, tableName, columnName);
            if (!dataColumn.IsColumnSupportChangeLength())
            {
                return;
            }

            dataColumn.ChangeColumnNameLength(length);
            var alterTableColumnSqlBuilder = new AlterTableColumnSqlBuilder();
            var sql = alterTableColumnSqlBuilder.GetChangeColumnSql(tableName, columnName, dataColumn);
            this.ExecuteNonQueryCommand(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// Builds and runs the drop-column SQL, then refreshes the cached schema for the table.
        /// </summary>
        public void DeleteColumn(string tableSchema, string tableName, string columnName)
        {
            var alterTableColumnSqlBuilder = new AlterTableColumnSqlBuilder();
            var sql = alterTableColumnSqlBuilder.GetDropColumnSql(tableName, columnName);
            this.ExecuteNonQueryCommand(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// The new column's position is counted from zero. A position of 0 or less gives FIRST, and
        /// otherwise the column goes after the column at min(position, count) - 1. With columns A,
        /// B and C, position 2 gives AFTER B and position 10 gives AFTER C. The existing order
        /// comes from GetValidColumn, which sorts by ordinal position.
        /// </summary>
        public void InsertColumn(string tableSchema, string tableName, DataColumn column, int position)
        {
            DataTable oldColumn = GetValidColumn(tableSchema, tableName);
            DataTable oldTableSchema = GetTableBaseSchema(tableSchema, tableName, oldColumn);
            var alterTableColumnSqlBuilder = new AlterTableColumnSqlBuilder();
            var sql = alterTableColumnSqlBuilder.GetAddColumnSql(tableName, column, false);
            if (position <= 0)
            {
                // This appends " First;" to the add-column SQL.
                sql = $@"{sql} {"First"}" + ";";
            }
            else
            {
                int len = oldTableSchema.Columns.Count;
                int nInsertColumnindex = Math.Max(0, position);
                nInsertColumnindex = Math.Min(nInsertColumnindex, len);
                sql = $@"{sql} {"After"} {MySqlDButilities.Instance.GetObjectNameWithSeparator(oldTableSchema.Columns[nInsertColumnindex - 1].ColumnName)}" + ";";
            }

            this.ExecuteNonQueryCommand(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// Builds the SQL for one kind of column change. A bool newValue is required for the
        /// Unique, Nullable and AutoIncrement kinds, and any other value produces no SQL. The
        /// schema cache is refreshed and newValue is returned unchanged, whether or not a statement
        /// ran.
        /// </summary>
        public object UpdateColumn(string tableSchema, string tableName, string columnName, ColumnUpdateType type, object newValue)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string sql = "";
            switch (type)
            {
                case ColumnUpdateType.DefaultValue:
                    AlterTableColumnSqlBuilder alterBuidTableSchema = new AlterTableColumnSqlBuilder();
                    sql = alterBuidTableSchema.GetAlterColumnDefaultValueSql(tableSchema, tableName, columnName, newValue);
                    break;
                case ColumnUpdateType.Unique:
                    if (newValue is bool)
                    {
                        AlterTableColumnSqlBuilder alterTableColumnSchema = new AlterTableColumnSqlBuilder();
                        if ((bool)newValue)
                        {
                            sql = alterTableColumnSchema.GetAddColumnUniqueSql(tableName, columnName);
                        }
                        else
                        {
                            // Removing uniqueness drops every unique index found on the column.
                            // When none is found, no SQL is produced.
                            List<string> constraintNames = this.GetAllSpecificConstraintNames(MysqlWrapperConstraintType.Unique, tableSchema, tableName, columnName);
                            if (constraintNames.Count != 0)
                            {
                                sql = alterTableColumnSchema.GetDropColumnUniqueConstraintSql(tableName, constraintNames);
                            }
                        }
                    }

                    break;
                case ColumnUpdateType.Nullable:
                    if (newValue is bool)
                    {
                        DataColumn column = this.GetTableDefine(tableSchema, tableName).Columns[columnName];
                        // newValue true means the column becomes NOT NULL, and false means it
                        // allows NULL.
                        column.AllowDBNull = !((bool)newValue);
                        AlterTableColumnSqlBuilder columnSqlBuilder = new AlterTableColumnSqlBuilder();
                        sql = columnSqlBuilder.GetChangeColumnSql(tableName, columnName, column);
                    }
                    break;
                case ColumnUpdateType.AutoIncrement:
                    if (newValue is bool)
                    {
                        bool isAutoIncre = (bool)newValue;
                        // The whole table definition is reloaded so that the change statement
                        // restates the column's other settings along with the new auto-increment
                        // flag.
                        DataColumn column = this.GetTableDefine(tableSchema, tableName).Columns[columnName];
                        column.AutoIncrement = isAutoIncre;
                        AlterTableColumnSqlBuilder columnSqlBuilder = new AlterTableColumnSqlBuilder();
                        sql = columnSqlBuilder.GetChangeColumnSql(tableName, columnName, column);
                    }
                    break;
            }

            if (!string.IsNullOrEmpty(sql))
            {
                this.ExecuteNonQueryCommand(sql);
            }
            UpdateTableSchemaCache(tableName, tableSchema);
            return newValue;
        }

        /// <summary>
        /// Rebuilds the full table definition on each call and returns the named column from it. A
        /// missing column throws FgcDbException.
        /// </summary>
        private DataColumn GetDataColumn(string tableSchema, string tableName, string columnName)
        {
            var dt = GetTableDefine(tableSchema, tableName);
            if (dt.Columns.Contains(columnName))
            {
                return dt.Columns[columnName];
            }

            throw new FgcDbException("Column is not exist");
        }

        /// <summary>
        /// Collects the index name from each SHOW INDEXES row for the column, so a unique index
        /// spanning several columns is included if it contains this one.
        /// </summary>
        private List<string> GetAllSpecificConstraintNames(MysqlWrapperConstraintType constraintType, string tableSchema, string tableName, string columnName)
        {
            DataTable specificConstraints = this.GetAllSpecificConstraint(constraintType, tableSchema, tableName, columnName);
            var constraintNameList = new List<string>();

            foreach (DataRow dataRow in specificConstraints.Rows)
            {
                constraintNameList.Add(dataRow["KEY_NAME"].ToString());
            }

            return constraintNameList;
        }

        public List<string> GetUniqueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
        {
            return this.GetAllSpecificConstraintNames(MysqlWrapperConstraintType.Unique, tableSchema, tableName, columnName);
        }

        /// <summary>
        /// Returns null rather than a list, so callers must handle null.
        /// </summary>
        public List<string> GetPrimaryKeyConstrainNameOnTable(string schema, string tableName)
        {
            return null;
        }

        /// <summary>
        /// Also returns null, like GetPrimaryKeyConstrainNameOnTable.
        /// </summary>
        public List<string> GetDefaultValueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
        {
            return null;
        }

        /// <summary>
        /// SHOW TRIGGERS lists the triggers of the connection's current database.
        /// </summary>
        protected override string GetAllTriggersSql()
        {
            return "SHOW TRIGGERS;";
        }

        #region SqlTranslator Can Use Interface

        public string TableAliasKeyWord => GetDBUtilities().TableAliasKeyWord;

        /// <summary>
        /// Each assignment stores the context and runs InitAutoIDGenerator on a new
        /// MysqlAutoIDGenerator built from it.
        /// </summary>
        public IAutoIDGeneratorContext AutoIDGeneratorContext { get => AutoIDContext; set {
                AutoIDContext = value;
                new MysqlAutoIDGenerator(AutoIDContext).InitAutoIDGenerator();
            }
        }

        /// <summary>
        /// A non-null list gives its names quoted and joined with commas, so an empty list gives an
        /// empty string. A null list gives "*".
        /// </summary>
        protected override string GetSelectColumnNamesString(string tableName, string tableSchema, List<string> columns = null)
        {
            if (columns != null)
            {
                return string.Join(",", columns.Select(s => MySqlDButilities.Instance.GetObjectNameWithSeparator(s)));

            }
            return "*";
        }

        public override async Task<Dictionary<string, object>> InsertRowAsync(DataRow row, string tableSchema, bool getJustInsertedRow,
            List<string> queryColumnsList, Dictionary<string, FgcAutoGenreatedIDInfo> autoGenreatedIDInfos)
        {
            this.AutoIDGeneratorContext.CreateIAutoIDGenerator().UpdateDataRowWithAutoGeneratedID(row.Table.TableName, tableSchema, row, autoGenreatedIDInfos);

            var table = row.Table;
            var rowValue = MySqlDButilities.Instance.GetRowValue(row, table);
            //row的内容和queryColumnsList无关。当queryColumnsList不为空的时候，如果row内容为空，给默认值
            if (rowValue.Count == 0)
            {
                var data = this.GetDataTableSchema(row.Table.TableName, tableSchema);
                foreach (var column in data.Columns.Cast<DataColumn>())
                {
                    if (!column.AutoIncrement && !column.ReadOnly && !data.PrimaryKey.Any(a => a.ColumnName == column.ColumnName))
                    {
                        rowValue.Add(column.ColumnName, column.DefaultValue);
                        // The loop stops after the first eligible column, so only one default is
                        // added.
                        break;
                    }
                }
            }

            // The column type map is built only when SettingParameterTypeWhenUpdate is set.
            // Otherwise null is passed on.
            var typeDic = this.SettingParameterTypeWhenUpdate ? this.GetTableDataTypeInfo(row.Table.TableName, tableSchema).ToDictionary(a => a.Key, a => a.Value.DataType) : null;
            await this.InsertRowAsync(tableSchema, row.Table.TableName, rowValue, typeDic);
            if (getJustInsertedRow)
            {
                return GetRowResultAfterModify(tableSchema, table);
            }

            return null;
        }

        /// <summary>
        /// Works out which columns to return for the table and reads them back with
        /// ReturningValues.
        /// </summary>
        protected Dictionary<string, object> GetRowResultAfterModify(string tableSchema, DataTable table)
        {
            var queryColumns = DataAccessUtilities.GetQueryColumns(table, tableSchema, ConnectionString, DatabaseWrapperType);
            return this.ReturningValues(tableSchema, table.TableName, queryColumns);
        }

        /// <summary>
        /// The table is taken from the first row that has one. One command is reused for every row,
        /// with new SQL and parameters each time. Progress is reported as a whole-number percentage
        /// only when it changes: for three rows, 33, 66 and 100. With 200 rows, the first row gives
        /// 0 and is not reported.
        /// </summary>
        public override async Task InsertRowsAsync(List<DataRow> rows, string tableSchema, Action<int> reportProgress = null)
        {
            DataTable table = null;
            foreach (var row in rows)
            {
                if (row.Table != null)
                {
                    table = row.Table;
                    break;
                }
            }
            tableSchema = EnsureTableSchema(tableSchema);
            var columnTypesDic = GetTableDataTypeInfo(table?.TableName, tableSchema);

            // The command is created once, so all rows use the transaction that was current at
            // this point, if any.
            using (DbCommand command = CreateCommand())
            {
                int importedRowCount = 0;
                int totalRowCount = rows.Count;
                int progress = 0;
                foreach (var row in rows)
                {
                    var parameters = this.CreateParameterCollection();
                    string sql = this.GetInsertSql(table, row, parameters, tableSchema, columnTypesDic);
                    this.BuildCommand(command, sql, parameters);
                    await command.ForguncyExecuteNonQueryAsync(this.Logs);

                    if (reportProgress != null)
                    {
                        importedRowCount++;
                        var currentProgress = (int)((double)importedRowCount / totalRowCount * 100);
                        if (currentProgress != progress)
                        {
                            progress = currentProgress;
                            reportProgress(progress);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a sample query for a formula. Formula "a+b", alias x and a table t give "select
        /// a+b from &lt;t name&gt; as x LIMIT 5".
        /// </summary>
        public string GetTestFormulaSql(string formulaFieldSQL, string sourceTableSchema, string sourceTableName, string aliases)
        {
            sourceTableName = GetTableNameString(sourceTableName, sourceTableSchema);
            return $"select {formulaFieldSQL} from {sourceTableName} as {aliases} LIMIT 5";
        }

        /// <summary>
        /// Reports every table's row version as valid without querying the server.
        /// </summary>
        public override bool CheckDataTableRowVersion(string tableName, string tableSchema, string rowVersionName)
        {
            return true;
        }

        /// <summary>
        /// A WHERE clause is added only for a non-empty queryInfos. maxCount appends "Limit n", so
        /// 10 gives "Limit 10" and 0 gives "Limit 0", which returns no rows.
        /// </summary>
        protected override string GetSelectCommand(string tableName, string tableSchema, Dictionary<string, object> queryInfos, ICollection<DbParameter> parameters, int? maxCount = null, List<string> columns = null)
        {
            var table = GetTableNameString(tableName, tableSchema);
            string limit = null;
            if (maxCount != null)
            {
                limit = "Limit " + maxCount;
            }

            var columnStr = GetSelectColumnNamesString(tableName, tableSchema, columns);
            if (queryInfos != null && queryInfos.Count > 0)
            {
                var queryString = GetWhereString(tableSchema, tableName, new List<Dictionary<string, object>> { queryInfos }, parameters);
                return $"SELECT {columnStr} FROM {table} WHERE {queryString} {limit}";
            }
            return $"SELECT {columnStr} FROM {table} {limit}";
        }

        /// <summary>
        /// Only the name and type are copied into the column passed to the row-version SQL builder.
        /// </summary>
        public void AddRowVersionColumn(string tableSchema, string tableName, string columnName, Type type)
        {
            var targetColumn = new DataColumn(columnName) { DataType = type };
            var alterTableColumnSqlBuilder = new AlterTableColumnSqlBuilder();
            var sql = alterTableColumnSqlBuilder.GetAddRowVersionColumnSql(tableName, targetColumn, true);
            ExecuteNonQueryCommand(sql);
        }

        /// <summary>
        /// Has no IF NOT EXISTS, so an existing database makes the server report an error.
        /// DropDatabase uses IF EXISTS.
        /// </summary>
        public void CreateDatabase(string databaseName)
        {
            var sql = $"CREATE DATABASE {MySqlDButilities.Instance.GetObjectNameWithSeparator(databaseName)}";
            ExecuteNonQueryCommand(sql);
        }

        public void DropDatabase(string databaseName)
        {
            var sql = $"DROP DATABASE IF EXISTS {MySqlDButilities.Instance.GetObjectNameWithSeparator(databaseName)}";
            ExecuteNonQueryCommand(sql);
        }

        /// <summary>
        /// The field is updated only after the USE statement succeeds. From then on,
        /// EnsureTableSchema returns the new database name.
        /// </summary>
        public void UseDatabase(string databaseName)
        {
            var sql = $"USE {MySqlDButilities.Instance.GetObjectNameWithSeparator(databaseName)}";
            ExecuteNonQueryCommand(sql);
            _databaseName = databaseName;
        }

        /// <summary>
        /// The table definition is loaded first, so the rows are filled into columns that already
        /// carry types, keys and defaults.
        /// </summary>
        public override DataTable GetAllData(string tableSchema, string tableName)
        {
            DataTable table = GetTableDefine(tableSchema, tableName);
            var sql = $"SELECT * FROM {MySqlDButilities.Instance.GetObjectNameWithSeparator(tableName)}";
            return FillData(sql, table);
        }

        /// <summary>
        /// Disposes the connection and then the transaction, swallowing any exception. The same
        /// steps run whether the call comes from Dispose or from the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                _mySqlConnection?.Dispose();
                _mySqlConnection = null;
                _transaction?.Dispose();
                _transaction = null;
            }
            catch { }
        }

        /// <summary>
        /// The finalizer also releases the connection for instances that were never disposed
        /// explicitly.
        /// </summary>
        ~MySqlWrapper()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returns null rather than a dictionary of duplicates.
        /// </summary>
        public Dictionary<string, string> CheckDuplicateTableIndexes(string tableSchema, string excludeTableName, IEnumerable<string> indexes)
        {
            return null;
        }

        public void OptimizeStorage()
        {
            return;
        }

        /// <summary>
        /// Fills the table synchronously and returns a completed task. The adapter is disposed, but
        /// the command stays with the caller.
        /// </summary>
        public Task GetDataTableFromDbAsync(DbCommand command, DataTable dataTable)
        {
            using (var adapter = CreateAdapter(command))
            {
                adapter.ForguncyFill(dataTable, this.Logs);
            }
            return Task.CompletedTask;
        }
        #endregion SqlTranslator Can Use Interface
        #region 后台接口相关方法

        /// <summary>
        /// Like the other members in this region, this method returns without doing anything.
        /// </summary>
        public void AddRelationToDB(Dictionary<string, TableForeignKeyInfo> dbRelation, List<string> tableNames, string tableSchema = "")
        {
            return;
        }

        /// <summary>
        /// Returns null rather than an index list.
        /// </summary>
        public IEnumerable<DBTableIndex> GetTableIndexes(string tableSchema, string tableName)
        {
            return null;
        }

        public void MigrateDBData(List<CommonUtilities.MigrateInfo> migrateInfoList, string destDBConnectionStr)
        {
            return;
        }

        /// <summary>
        /// Reports success without doing any work.
        /// </summary>
        public bool Backup(string targetDBFileName)
        {
            return true;
        }

        public void ImportTable(DataTable dataTable, Action<int> reportProgress, string tableSchema = "")
        {
            return;
        }
        public void ImportView(DataTable dataTable, string sqlBody, string tableSchema = "", bool isNeedCheckView = true)
        {
            return;
        }

        public void RemoveBuiltinColumn(DataTable dataTable)
        {
            return;
        }

        public void EnsureConcurrencyTrigger()
        {
            return;
        }

        public void RecreateBuiltInTableWithBuiltinColumn()
        {
            return;
        }

        public void RecreateAllBuiltInTable()
        {
            return;
        }

        public void ClearAllPools()
        {
            return;
        }
        #endregion 后台接口相关方法

        #region IDatabaseWrapper 明确实现
        /// <summary>
        /// These explicit implementations forward to members inherited from the base, so the
        /// interface view and the class view share the same state.
        /// </summary>
        string IDataBaseWrapper.DatabaseWrapperType => base.DatabaseWrapperType;
        string IDataBaseWrapper.DataProviderName => base.DataProviderName;

        DataBasePluginConfig IDataBaseWrapper.DataBaseConfigContext
        {
            get => this.DataBaseConfigContext;
            set => this.DataBaseConfigContext = value;
        }

        string IDataBaseWrapper.LanguageContext
        {
            get => this.LanguageContext;
            set => this.LanguageContext = value;
        }

        ISqlTranslatorContext IDataBaseWrapper.SqlTranslatorContext
        {
            get => this.SqlTranslatorContext;
            set => this.SqlTranslatorContext = value;
        }

        List<DatabaseHandleResult> ISupportLog.Logs
        {
            get => this.Logs;
            set => this.Logs = value;
        }

        /// <summary>
        /// Forwards to the base class lookup, so this interface sees the same column info as the
        /// wrapper.
        /// </summary>
        ColumnInfo IAutoIDGeneratorDataBaseHelper.GetColumnInfoFromDb(string tableSchema, string tableName, string columnName)
        {
            return base.GetColumnInfoFromDb(tableSchema, tableName, columnName);
        }
        #endregion IDatabaseWrapper 明确实现
    }
}
