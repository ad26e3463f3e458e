/*
 * Adapts an ODBC data source to the platform's database wrapper contract. The constructor opens
 * one OdbcConnection, and every command, adapter and metadata query the instance produces uses it.
 * Table, view and column metadata come from the connection's GetSchema collections, and column
 * information is cached per connection string, table and schema. Selects, parameters and
 * identifiers are built with positional "?" markers and OdbcQuoteIdentifier quoting.
 * BeginTransaction stores a transaction in a field, and each command created afterwards is
 * attached to it until a commit or rollback clears it; many constraint, relation and row-version
 * queries return empty or fixed results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using System.Threading.Tasks;
using ForguncyCoreUtilities;
using ForguncyDataAccess;
using Forguncy.Log.Abstractions;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.Log;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;
using OdbcWrapper;

namespace OdbcDbWrapper
{
    [System.ComponentModel.Designer("OdbcWrapperDesigner.OdbcWrapperDesigner, OdbcWrapperDesigner")]//设置数据库设计器类型(程序集名.类名,程序集名)
    [Icon("pack://application:,,,/OdbcDbWrapper;component/Resources/Icon.png")]//设置数据库图标
    public class OdbcWrapper : DataWrapperBase, IDataBaseWrapper, IDisposable, ISupportLog, ITableBasicEditable, ITableSchemaEditable, IUTSupport, ITableExtensionMethod, IAutoIDGeneratorDataBaseHelper
    {
        /// <summary>
        /// Column titles read from the ODBC Columns metadata collection; TYPE_NAME and COLUMN_SIZE
        /// feed the ColumnInfo values built in GetTableDataTypeInfo.
        /// </summary>
        protected const string COLUMN_SIZE = "COLUMN_SIZE";
        protected const string LENGTH = "LENGTH";
        protected const string TYPE_NAME = "TYPE_NAME";
        /// <summary>
        /// Stays null when the constructor gets an empty connection string; otherwise it is opened
        /// at construction, used by every command and schema query, and closed and nulled by
        /// Dispose.
        /// </summary>
        private OdbcConnection _OdbcConnection;

        /// <summary>
        /// A new quoting helper is built from ConnectionString on every access rather than stored.
        /// </summary>
        private OdbcQuoteIdentifier QuoteIdentifierProvider => new OdbcQuoteIdentifier(ConnectionString);
        /// <summary>
        /// Null when no transaction is open; CreateCommand copies it onto each new command, and
        /// commit, rollback and Dispose reset it to null.
        /// </summary>
        private OdbcTransaction _transaction;

        /// <summary>
        /// 得到数据架构的查询条件
        /// </summary>
        protected Dictionary<string, object> GettingSchemaQuery
        {
            get
            {
                //查询数据库的全部结构
                var query = new Dictionary<string, object>
                {
                    { "62E872D5-9527-4514-8A95-8AF403BF0E51", new object() }
                };
                return query;
            }
        }

        protected override bool SettingParameterTypeWhenUpdate
        {
            // Tells the base class to set parameter types when it builds update commands.
            get { return true; }
        }

        public OdbcWrapper(string connectionStr)
            : base(connectionStr, new Guid("3abc35b0-dff8-45a1-82b7-a1261ab98b44"))
        {
            // With a null or empty string the wrapper has no connection, so methods that use
            // _OdbcConnection, such as CreateCommand and BeginTransaction, need a non-empty
            // connection string; an Open failure propagates out of the constructor.
            if (string.IsNullOrEmpty(connectionStr))
            {
                return;
            }

            // CreateConnection here always returns an OdbcConnection, so the as cast yields a
            // non-null connection.
            _OdbcConnection = CreateConnection(connectionStr) as OdbcConnection;
            _OdbcConnection.Open();
        }

        public override DbConnection CreateConnection(string connectionStr)
        {
            return new OdbcConnection(connectionStr);
        }

        /// <summary>
        /// 根据表SQL类型获取NET类型 
        /// </summary>
        /// <param name="paramType"></param>
        /// <returns></returns>
        protected override Type GetDotNetTypeByParamType(int paramType)
        {
            // Each listed OdbcType maps to a CLR type. Binary, Image, Timestamp and VarBinary all
            // become byte[], and Date, Time, SmallDateTime and DateTime all become DateTime; any
            // code not listed falls through to the base mapping.
            switch ((OdbcType)paramType)
            {
                case OdbcType.BigInt:
                    return typeof(long);
                case OdbcType.Binary:
                    return typeof(byte[]);
                case OdbcType.Bit:
                    return typeof(bool);
                case OdbcType.Char:
                    return typeof(string);
                case OdbcType.Date:
                    return typeof(DateTime);
                case OdbcType.Decimal:
                case OdbcType.Numeric:
                    return typeof(decimal);
                case OdbcType.Double:
                    return typeof(double);
                case OdbcType.Image:
                    return typeof(byte[]);
                case OdbcType.Int:
                    return typeof(int);
                case OdbcType.NChar:
                    return typeof(string);
                case OdbcType.NText:
                    return typeof(string);
                case OdbcType.NVarChar:
                    return typeof(string);
                case OdbcType.Real:
                    return typeof(float);
                case OdbcType.UniqueIdentifier:
                    return typeof(Guid);
                case OdbcType.SmallDateTime:
                    return typeof(DateTime);
                case OdbcType.SmallInt:
                    return typeof(short);
                case OdbcType.Text:
                    return typeof(string);
                case OdbcType.Timestamp:
                    return typeof(byte[]);
                case OdbcType.TinyInt:
                    return typeof(byte);
                case OdbcType.VarBinary:
                    return typeof(byte[]);
                case OdbcType.VarChar:
                    return typeof(string);
                case OdbcType.Time:
                    return typeof(DateTime);
                case OdbcType.DateTime:
                    return typeof(DateTime);
            }

            return base.GetDotNetTypeByParamType(paramType);
        }

        /// <summary>
        /// 默认最大列长度，-1代表无限长
        /// </summary>
        public int DefaultMaxColumnLength
        {
            get { return -1; }
        }

        public IDictionary<string, string> CommonlyUsedStatements => DataWrapperBase.BaseCommonlyStatements;


        /// <summary>
        /// 枚举当前数据库中存在的架构。
        /// </summary>
        /// <returns></returns>
        public List<string> EnumerateDataSchemas()
        {
            // No schemas are listed for any source, so callers always get an empty list.
            return new List<string>();
        }

        /// <summary>
        /// 转换连接字符串
        /// </summary>
        /// <param name="connectionStr"></param>
        /// <returns></returns>
        public DbConnectionStringBuilder CreateConnectionStringBuilder(string connectionStr)
        {
            return new OdbcConnectionStringBuilder(connectionStr);
        }

        /// <summary>
        /// 得到默认的表架构
        /// </summary>
        /// <returns></returns>
        public string GetDefaultTableSchema()
        {
            // An empty default schema makes GetTableNameString quote the table name alone.
            return "";
        }

        public override DbCommand CreateCommand()
        {
            //每次产生命令的时候都为其设置上事务对象
            var createCommand = _OdbcConnection.CreateCommand();
            // ADO.NET rejects running an ODBC command without this assignment while its connection
            // has a pending local transaction, so every command must carry the stored transaction,
            // or null when none is open.
            createCommand.Transaction = _transaction;
            return createCommand;
        }

        public override DbConnection GetConnection()
        {
            return _OdbcConnection;
        }

        public override List<FgcRelationInfo> GetRelationTable()
        {
            return new List<FgcRelationInfo>();
        }

        public override DbDataAdapter CreateAdapter(DbCommand cmd)
        {
            // The as cast yields null for a command that is not an OdbcCommand; commands from
            // CreateCommand always are.
            return new OdbcDataAdapter(cmd as OdbcCommand);
        }

        public override string EnsureTableSchema(string tableSchema)
        {
            // The schema is returned unchanged, including null or empty values.
            return tableSchema;
        }

        /// <summary>
        /// 得到表信息
        /// </summary>
        /// <returns></returns>
        public List<Forguncy.DBTableInfo> GetDBAllTableInfo(string tableSchema = "", string tableName = "")
        {
            // The schema argument is not used; only the name filter reaches GetTableInternal, with
            // isTable true so TABLE rows are kept.
            return GetTableInternal(true, tableName);
        }
        public List<Forguncy.DBViewInfo> GetDBAllViewInfo(string tableSchema = "", string viewName = "")
        {
            // Reuses the table enumeration with isTable false so VIEW rows, or rows without a
            // type, come back, then copies name, schema and database type into view records; the
            // schema argument is not used.
            return GetTableInternal(false, viewName).Select(i => new Forguncy.DBViewInfo()
            {
                DBType = i.DBType,
                Name = i.Name,
                Schema = i.Schema
            }).ToList();
        }

        /// <summary>
        /// 获取表的定义结构
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override DataTable GetTableDefine(string tableSchema, string tableName)
        {
            // Builds a select from the schema query and fills the command's parameters. The
            // adapter then runs it, and FillingTableSchema clears the rows, so the returned
            // DataTable holds column structure only.
            var pars = CreateParameterCollection();

            var sql = GetSelectCommand(tableName, tableSchema, GettingSchemaQuery, pars);

            DataTable dt = new DataTable(tableName);
            using (var cmd = CreateCommand())
            {
                using (var adapter = CreateAdapter(cmd))
                {
                    // The text and parameters must be on the command before filling, because the
                    // adapter executes this same command object.
                    BuildCommand(cmd, sql, pars);
                    FillingTableSchema(adapter, dt);
                }
            }

            return dt;
        }

        /// <summary>
        /// 此表是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override bool IsTableExist(string tableSchema, string tableName)
        {
            // A table counts as existing when its name matches, ignoring case, and so does its schema
            // where one is given; a driver may report no schema at all.
            return GetDBAllTableInfo().Any(s => s.Name.Equals(tableName, StringComparison.OrdinalIgnoreCase) && (string.IsNullOrEmpty(tableSchema) || string.Equals(s.Schema, tableSchema, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// 创建列参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="columnInfo"></param>
        /// <returns></returns>
        public override DbParameter CreateDBDbParameter(string name, object value, ColumnInfo columnInfo)
        {
            var dbType = columnInfo.DataType;
            //在使用Access创建字段时，会出现创建时两个byte类型组合在一起最大长度255，其他数据库byte最大长度是9
            //所以说我们这里强制转换为Int，解决 Access 删除行数据问题
            if ((ConnectionString?.Contains("Microsoft Access") ?? false) && value is long)
            {
                // Applies only when the connection string contains the checked text and the value
                // is a boxed long; any exception from the conversion is swallowed and the value
                // stays as it was.
                try
                {
                    value = (int)(long)value;
                }
                catch
                {
                }
            }

            //我们这里指定Odbc类型，否则在把长度大于32767的文本类型存进数据库时会出问题
            var p = new OdbcParameter("?", value);

            //Oledb说要明确指定长文本类型
            if (object.Equals(dbType, "LONGCHAR") && value is string)
            {
                // Setting OdbcType after construction overrides the type the parameter inferred
                // from the string value.
                p.OdbcType = OdbcType.Text;
            }

            // For a "time" column, a value whose text parses as a double is converted to a
            // TimeSpan and bound as that TimeSpan's string form; null or non-numeric values keep
            // the original value.
            if (dbType == "time" && double.TryParse(value?.ToString(), out var dateValue))
            {
                var timeSpan = SuperConverter.Convert(dateValue, typeof(TimeSpan));
                p.Value = timeSpan.ToString();
            }

            // The parameter name is always "?", matching GetDbParameterName, because ODBC binds
            // parameters by position rather than by name.
            return p;
        }

        /// <summary>
        /// Reads the ODBC Tables or Views metadata collection. When objName is given, only rows
        /// whose name matches it exactly, with case counted, are kept.
        /// </summary>
        private List<Forguncy.DBTableInfo> GetTableInternal(bool isTable, string objName = "")
        {
            //table：获取表
            //view：获取视图
            string schemaType = isTable ? "Tables" : "Views";
            //table_type:获取表时某行在这一列的值是"TABLE",查看视图时是"VIEW"
            var tableType = isTable ? "TABLE" : "VIEW";

            // The driver is queried on every call; nothing here is cached.
            DataTable tables = GetConnection().GetSchema(schemaType);
            var index = tables.Columns.IndexOf("TABLE_TYPE");
            var result = new List<Forguncy.DBTableInfo>();
            foreach (DataRow row in tables.Rows)
            {
                // The schema is taken by position from the second column while the name is taken
                // by title; a non-string cell such as DBNull becomes null.
                string tableSchema = row[1] as string;
                string tableName = row["TABLE_NAME"] as string;
                if (!string.IsNullOrEmpty(objName) && tableName != objName)
                {
                    //如果传了objName，只需要获取指定表名或指定视图名的TableInfo就行
                    continue;
                }

                //由于在mysql数据库中多出来了分区表，获取到table总数为70，筛选返回后table总数60，故此修改判断逻辑
                string tableOrViewStr = index != -1 ? row[index] as string : null;
                // A row is kept when the driver gives no TABLE_TYPE column or a null type, or when
                // the type equals TABLE or VIEW ignoring case; a row typed, for example, SYSTEM
                // TABLE is dropped when isTable is true.
                if (tableOrViewStr == null || string.Equals(tableOrViewStr, tableType, StringComparison.InvariantCultureIgnoreCase))
                {
                    var tableInfo = new Forguncy.DBTableInfo()
                    {
                        Name = tableName,
                        Schema = tableSchema,
                        DBType = this.DatabaseWrapperType
                    };
                    result.Add(tableInfo);
                }
            }

            return result;
        }

        /// <summary>
        /// Both row operations only forward to the base implementation.
        /// </summary>
        public override async Task DeleteRowAsync(string tableSchema, string tableName, List<Dictionary<string, object>> query)
        {
            await base.DeleteRowAsync(tableSchema, tableName, query);
        }

        public override async Task<int> UpdateRowAsync(DataTable dataTable, Dictionary<string, object> newValues,
            List<Dictionary<string, object>> queryInfo, string tableSchema = null)
        {
            return await base.UpdateRowAsync(dataTable, newValues, queryInfo, tableSchema);
        }

        #region 自增列

        /// <summary>
        /// Left empty, so no identity-insert switching is issued for ODBC sources.
        /// </summary>
        public override void SwitchIdentityInsertSetting(bool Open, string tableSchema, string tableName, List<string> columnNames = null)
        {
        }
        #endregion

        /// <summary>
        /// The transaction is started on the shared connection and stored so CreateCommand attaches
        /// it; a later call replaces the stored reference.
        /// </summary>
        public override void BeginTransaction(IsolationLevel? isolationLevel = null, bool closeFk = false)
        {
            //ODBC 不支持同一事务中的并行操作”，使用ODBCconnection才不会出错
            if (isolationLevel.HasValue)
            {
                _transaction = _OdbcConnection.BeginTransaction(isolationLevel.Value);
            }
            else
            {
                // Without an explicit level the driver's default isolation applies.
                _transaction = _OdbcConnection.BeginTransaction();
            }
        }

        public override void CommitTransaction()
        {
            // Committing when no transaction is stored does nothing.
            if (_transaction != null)
            {
                _transaction.Commit();
                _transaction = null; //提交事务后不能再次提交
            }
        }

        public override void RollbackTransaction()
        {
            _transaction.Rollback();
            // Clearing the field makes CreateCommand return to building commands with no
            // transaction.
            _transaction = null;
        }

        public Task<object> ExecuteSqlAsync(string sqlStatement, IDictionary<string, (object, int?)> parameters, int secondTimeout)
        {
            // Because ODBC binds by position, the dictionary's enumeration order decides which "?"
            // each value fills; a null dictionary passes null on to DoSqlExecutionAsync.
            var parameterObjects = parameters?.Select(CreateParameter).ToArray();
            return this.DoSqlExecutionAsync(sqlStatement, parameterObjects, secondTimeout);
        }

        private OdbcParameter CreateParameter(KeyValuePair<string, (object, int?)> item)
        {
            // When the tuple carries a type code, the code is cast to OdbcType and the value goes
            // through ConvertParameterValue with that code; otherwise the parameter infers its
            // type from the raw value.
            if (item.Value.Item2 != null)
            {
                return new OdbcParameter(item.Key, (OdbcType)item.Value.Item2.Value)
                {
                    Value = ConvertParameterValue(item.Value.Item1, item.Key, item.Value.Item2.Value)
                };
            }

            return new OdbcParameter(item.Key, item.Value.Item1);
        }

        public void DeleteTable(string tableSchema, string tableName)
        {
            // Only cached metadata is dropped, under both the empty schema and the given one,
            // because GetTableDataTypeInfo may have stored entries under either; nothing is
            // executed against the database.
            TableDataCache.TableRemoved(this.ConnectionString, tableName, "");
            TableDataCache.TableRemoved(this.ConnectionString, tableName, tableSchema);
        }

        public string GetViewSelectSql(string tableSchema, string viewName)
        {
            return "";
        }

        /// <summary>
        /// 获得指定列的唯一约束
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public List<string> GetUniqueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
        {
            // This lookup and the two below report no constraint names for any table or column.
            return new List<string>();
        }

        /// <summary>
        /// 获得指定表的主键
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<string> GetPrimaryKeyConstrainNameOnTable(string schema, string tableName)
        {
            return new List<string>();
        }

        /// <summary>
        /// 获得指定列的默认值
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public List<string> GetDefaultValueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
        {
            return new List<string>();
        }
    
        protected override IDBUtilities GetDBUtilities()
        {
            // One shared utilities instance; TableAliasKeyWord below reads from it.
            return OdbcDButilities.Instance;
        }

        public override DataTable FillTable(DataTable dataTable, string tableName, string tableSchema, int? maxRows, string commandText = null, IEnumerable<DbParameter> parameters = null)
        {
            dataTable = base.FillTable(dataTable, tableName, tableSchema, maxRows, commandText, parameters);

            // GetSelectCommand drops maxCount, so the row limit is applied here in memory. For
            // example, 10 rows with maxRows 3 removes indexes 9 down to 3, leaving rows 0 to 2;
            // going downward keeps the remaining indexes valid during removal.
            if (maxRows != null && dataTable != null)
            {
                //删除：要先删除最后的行，因为新加的行都是在最后面。
                for (var index = dataTable.Rows.Count - 1; index >= maxRows; index--)
                {
                    dataTable.Rows.RemoveAt(index);
                }
            }

            return dataTable;
        }

        public string TableAliasKeyWord => GetDBUtilities().TableAliasKeyWord;

        /// <summary>
        /// AutoIDGenerator里根据生成的ID类型设定值
        /// </summary>
        public IAutoIDGeneratorContext AutoIDGeneratorContext
        {
            set
            {
                // Setting the context also builds an ODBCAutoIDGenerator on it and initializes it;
                // the wrapper keeps no reference to the generator afterwards.
                base.AutoIDContext = value;
                var generator = new ODBCAutoIDGenerator(base.AutoIDContext);
                generator.InitAutoIDGenerator();
            }

            get => base.AutoIDContext;
        }

        public override string GetTableNameString(string tableName, string tableSchema)
        {
            // An empty name yields an empty string even when a schema is given. With schema "dbo"
            // and table "Orders", each part is quoted separately and the two are joined by a dot.
            if (string.IsNullOrEmpty(tableName))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(tableSchema))
            {
                return QuoteIdentifierProvider.QuoteIdentifier(tableName);
            }
            return $"{QuoteIdentifierProvider.QuoteIdentifier(tableSchema)}.{QuoteIdentifierProvider.QuoteIdentifier(tableName)}";
        }

        public override string GetFieldNameString(string columnName)
        {
            return QuoteIdentifierProvider.QuoteIdentifier(columnName);
        }

        protected override string GetSelectCommand(string tableName, string tableSchema, Dictionary<string, object> queryInfos, ICollection<DbParameter> parameters, int? maxCount = null, List<string> columns = null)
        {
            // The limit is replaced by null, so the base builds selects without a row limit;
            // FillTable trims surplus rows instead.
            return base.GetSelectCommand(tableName, tableSchema, queryInfos, parameters, null, columns);
        }

        protected override void FillingTableSchema(DbDataAdapter adapter, DataTable dataTable)
        {
            // Any fill failure is logged and rethrown with its original stack; on success the rows
            // are cleared so only the columns remain.
            try
            {
                adapter.ForguncyFill(dataTable, Logs);
            }
            catch(Exception e)
            {
                Logger.Exception(e);
                throw;
            }
           
            // ODBC fill dateTable creates Schema and data, we don't need table data here.
            dataTable.Rows.Clear();

        }

        public override List<Forguncy.DBFkInfo> GetDBTableForeignKeyInfo()
        {
            return new List<Forguncy.DBFkInfo>();
        }


        protected override string GetSelectColumnNamesString(string tableName, string tableSchema, List<string> columns = null)
        {
            // Explicitly requested columns are quoted and joined in the order given, duplicates
            // included.
            if (columns != null)
            {
                return string.Join(",", columns.Select(s => QuoteIdentifierProvider.QuoteIdentifier(s)));
            }

            // Otherwise names come from the column metadata with nulls and repeats removed; for
            // example, names a, a and null give one quoted a. If none remain, the select falls
            // back to "*".
            var cols = GetTableDataTypeInfo(tableName, tableSchema).Select(s => s.Key).ToList();
            var names = string.Join(",", cols.Where(s => s != null).Distinct().Select(s => QuoteIdentifierProvider.QuoteIdentifier(s)));
            if (!String.IsNullOrEmpty(names))
            {
                return names;
            }

            return "*";
        }

        public override DataTable GetSqlDataTypes(string tableName, string tableSchema)
        {
            // No SQL type table is offered for ODBC sources; callers get null.
            return null;
        }

        //这里是获得表和视图中的所有列,重写此方法未得到作者原意筛选表中是否还存在此列 2020年12月29日
        //通过connection.GetSchema("Columns")的方式来获取所有列信息
        protected override Dictionary<string, ColumnInfo> GetTableDataTypeInfo(string tableName, string tableSchema)
        {
            Dictionary<string, ColumnInfo> result = null;
            
            // Column metadata is cached per connection string, table, schema and collection name,
            // so the driver is queried only on a cache miss; DeleteTable clears these entries.
            var schema = TableDataCache.GetCachedSchema(ConnectionString, tableName, tableSchema, OdbcMetaDataCollectionNames.Columns);

            // Restrictions follow ODBC's catalog, schema, table order, and an empty schema becomes
            // null so it matches any schema.
            if (schema == null)
            {
                //获得特点表/特点视图中的列
                var columnSchema = GetConnection()
                    .GetSchema(OdbcMetaDataCollectionNames.Columns, new[] { null, string.IsNullOrEmpty(tableSchema) ? null : tableSchema, tableName });

                // Clone copies the column structure but no rows, so the loop below refills it with
                // only the first row of each COLUMN_NAME group.
                schema = columnSchema.Clone();
                // 针对 Access 的一个BUG来做的迂回处理，内层 JOIN 不支持 https://support.microsoft.com/en-us/help/210579/jet-3-5-may-return-incorrect-query-results-with-inner-joins
                // 实际上跟 Access 免费版的版本有关
                foreach (var row in columnSchema.AsEnumerable().GroupBy(r => r.Field<string>("COLUMN_NAME")).Select(g => g.First()))
                {
                    //对于CheckBox列会重复，在此做去重操作
                    schema.ImportRow(row);
                }

                TableDataCache.SetCachedSchema(ConnectionString, tableName, tableSchema, OdbcMetaDataCollectionNames.Columns, schema);
            }

            //获得类型/列名
            if (schema != null)
            {
                // A driver may omit TYPE_NAME or COLUMN_SIZE, so each is checked once and a
                // missing one gives null in ColumnInfo.
                bool typeNameColumnExists = schema.Columns.Contains(TYPE_NAME);
                bool columnSizeColumnExists = schema.Columns.Contains(COLUMN_SIZE);
                // Keys are the deduplicated column names, so ToDictionary meets no repeated key.
                result = schema.Rows.OfType<DataRow>().ToDictionary(s => s["COLUMN_NAME"] as string, v =>
                {
                    var typeName = typeNameColumnExists ? (v[TYPE_NAME] as string) : null;
                    int? columnSize = null;
                    try
                    {
                        // A size that cannot convert, such as DBNull, is logged and leaves
                        // columnSize null instead of failing the whole lookup.
                        columnSize = columnSizeColumnExists ? Convert.ToInt32(v[COLUMN_SIZE]) : (int?)null;
                    }
                    catch(Exception ex)
                    {
                        Logger.Exception(ex);
                    }
                    return new ColumnInfo(typeName, columnSize);
                });
            }

            return result ?? new Dictionary<string, ColumnInfo>();
        }

        protected override string GetDbParameterName(ICollection<DbParameter> parameters)
        {
            // Every placeholder is the positional marker, whatever the collection already holds.
            return "?";
        }

        /// <summary>
        /// 获取翻译器
        /// </summary>
        /// <returns></returns>
        public IFormulaSqlTranslator GetTranslator()
        {
            // The translator instance is created against SqlTranslatorContext and not kept. The
            // method returns the context itself cast to IFormulaSqlTranslator, which is null if
            // the context does not implement that interface.
            _ = new OdbcTranslator(SqlTranslatorContext, QuoteIdentifierProvider);
            return this.SqlTranslatorContext as IFormulaSqlTranslator;
        }

        public string GetTestFormulaSql(string formulaFieldSQL, string sourceTableSchema, string sourceTableName, string aliases)
        {
            // Without a schema this gives "select <formula> from <quoted table> <aliases>"; with
            // one, schema and table are quoted separately and joined by a dot.
            if (string.IsNullOrEmpty(sourceTableSchema))
            {
                return string.Format("select {0} from {1} {2} ", formulaFieldSQL, QuoteIdentifierProvider.QuoteIdentifier(sourceTableName), aliases);
            }
            return string.Format("select {0} from {1}.{2} {3} ", formulaFieldSQL, QuoteIdentifierProvider.QuoteIdentifier(sourceTableSchema), QuoteIdentifierProvider.QuoteIdentifier(sourceTableName), aliases);
        }
        #region 行版本号

        /// <summary>
        /// 获取指定表的 RowVersion 列名，返回 <see langword="null" /> 表示没有 RowVersion 列
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="tableSchema"></param>
        /// <param name="rowVersionDataType"></param>
        /// <returns></returns>
        public override string GetTableRowVersionColumn(string tableName, string tableSchema, string rowVersionDataType = "timestamp")
        {
            // Reports no row-version column for any table, and CheckDataTableRowVersion below
            // returns true for any input.
            return null;
        }

        public override bool CheckDataTableRowVersion(string tableName, string tableSchema, string rowVersionName)
        {
            return true;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            try
            {
				// The transaction is disposed before the connection is closed, and every exception
				// is swallowed, so this cleanup, also run by the finalizer, does not throw.
				_transaction?.Dispose();
				_transaction = null;
				_OdbcConnection?.Close();
                _OdbcConnection?.Dispose();
                _OdbcConnection = null;
            }
            catch
            {
            }
        }

        ~OdbcWrapper()
        {
            // The finalizer runs the same cleanup with disposing set to false.
            Dispose(false);
        }
    }
}
