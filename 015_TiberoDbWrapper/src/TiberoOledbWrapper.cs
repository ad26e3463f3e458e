/*
 * Wraps one database reached over OLE DB. The wrapper reads table, view, column, constraint and
 * stored procedure metadata from the ALL_* and USER_* catalog views, and runs row inserts, table,
 * view, column and index changes, and stored procedure calls. The constructor opens a single
 * connection, and every command is made through CreateCommand on that connection, joined to
 * whatever transaction BeginTransaction last stored. A missing schema is replaced everywhere by
 * the owner taken from the connection string's Schema key. A table definition is built in stages:
 * an empty select gives the column structure, then required, primary key, unique, default and type
 * details are added on top. Every DDL statement goes through one logging executor and is followed
 * by a refresh of the cached table schema.
 */
using ForguncyCoreUtilities;
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace TiberoDbWrapper
{
    /// <summary>
    /// Implements the base data wrapper plus the basic-edit, schema-edit, extension, logging,
    /// auto-ID and related interfaces. The two attributes name an icon resource and a designer
    /// type, which is given as an assembly-qualified name string.
    /// </summary>
    [IconAttribute("pack://application:,,,/TiberoDbWrapper;component/Resources/Icon.png")]
    [Designer("TiberoDbWrapperDesigner.TiberoDbWrapperDesigner, TiberoDbWrapperDesigner")]

    public class TiberoOledbWrapper : DataWrapperBase, IDataBaseWrapper, ISupportLog, ITableBasicEditable, ITableSchemaEditable, ITableExtensionMethod, IUTSupport, IAutoIDGeneratorDataBaseHelper
    {
        /// <summary>
        /// Parsed into a Guid in the constructor and passed to the base class as this wrapper's
        /// database type id.
        /// </summary>
        private const string _dataBaseType = "fafc4b8b-9171-40ee-b581-3d4cf90ce848";
        /// <summary>
        /// The one connection every command uses. It stays null when the wrapper is built from an
        /// empty connection string, because the constructor then returns before opening anything.
        /// </summary>
        private OleDbConnection _dbConnection;
        /// <summary>
        /// Current transaction, or null when none is open. CreateCommand copies it onto each new
        /// command, and Commit and Rollback clear it.
        /// </summary>
        private OleDbTransaction _transaction;
        /// <summary>
        /// Appended to the column catalog queries in GetValidColumn and GetValidateColumnNamesSQL.
        /// Columns of the listed types, and columns whose type has an owner (user-defined types),
        /// therefore never appear in table definitions or in generated select lists.
        /// </summary>
        public const string DATATYPEFILTERCLAUSE = "DATA_TYPE NOT IN ('BINARY_FLOAT','BINARY_DOUBLE','MLSLABEL','LONG','INTERVAL YEAR(2) TO MONTH','INTERVAL DAY(2) TO SECOND(6)') AND DATA_TYPE_OWNER IS NULL";


        /// <summary>
        /// Always true, so AddTable always builds a column-name-to-data-type dictionary before it
        /// inserts rows.
        /// </summary>
        protected override bool SettingParameterTypeWhenUpdate
        {
            get { return true; }
        }
        /// <summary>
        /// Schema name read from the connection string by CreateConnection. It is the fallback used
        /// by EnsureTableSchema, and it is passed to SYSUSERS when the excluded-owner lists are
        /// built.
        /// </summary>
        string _owner = "";
        /// <summary>
        /// With an empty or null connection string only the base class is set up and no connection
        /// is opened. Otherwise the connection is opened here at once, so a connection failure
        /// shows up as an exception from the constructor.
        /// </summary>
        public TiberoOledbWrapper(string connectionStr) : base(connectionStr, new Guid(_dataBaseType))
        {
            if (string.IsNullOrEmpty(connectionStr))
                return;
            _dbConnection = CreateConnection(connectionStr) as OleDbConnection;
            _dbConnection.Open();
        }

        /// <summary>
        /// Besides building the connection, this sets _owner from the Schema key and calls
        /// SetSetEnvironmentVariable on the builder, so each call changes wrapper state. The
        /// DataSource entry is removed from the builder and appended at the end as "Data Source =
        /// value". For example, Schema=APP;DataSource=db1 becomes the remaining pairs followed by
        /// ";Data Source = db1", and _owner becomes APP.
        /// </summary>
        public override DbConnection CreateConnection(string connectionStr)
        {
            OleDbConnectionStringBuilder _builder = new OleDbConnectionStringBuilder(connectionStr);
            TiberoDButilities.SetSetEnvironmentVariable(_builder);
            _owner = _builder["Schema"].ToString();
            object dataSource = _builder["DataSource"];
            _builder.Remove("DataSource");
            connectionStr = _builder.ConnectionString + $";Data Source = {dataSource}";
            return new OleDbConnection(connectionStr);
        }

        /// <summary>
        /// Maps a numeric OleDbType code to the CLR type used for parameter values. For example, 20
        /// (BigInt) becomes long. TinyInt maps to sbyte and UnsignedTinyInt to byte, DBTime maps to
        /// TimeSpan, and the COM-style kinds (IDispatch, IUnknown, Variant, PropVariant) map to
        /// object.
        /// </summary>
        protected override Type GetDotNetTypeByParamType(int paramType)
        {
            var oleDbType = (OleDbType)paramType;
            switch (oleDbType)
            {
                case OleDbType.BigInt:
                    return typeof(long);
                case OleDbType.Boolean:
                    return typeof(bool);
                case OleDbType.BSTR:
                    return typeof(string);
                case OleDbType.Currency:
                    return typeof(decimal);
                case OleDbType.Date:
                    return typeof(DateTime);
                case OleDbType.DBDate:
                    return typeof(DateTime);
                case OleDbType.DBTimeStamp:
                    return typeof(DateTime);
                case OleDbType.Decimal:
                    return typeof(decimal);
                case OleDbType.Double:
                    return typeof(double);
                case OleDbType.Error:
                    return typeof(System.Exception);
                case OleDbType.Filetime:
                    return typeof(global::System.DateTime);
                case OleDbType.IDispatch:
                    return typeof(object);
                case OleDbType.Integer:
                    return typeof(int);
                case OleDbType.IUnknown:
                    return typeof(object);
                case OleDbType.Single:
                    return typeof(float);
                case OleDbType.SmallInt:
                    return typeof(short);
                case OleDbType.TinyInt:
                    return typeof(sbyte);
                case OleDbType.UnsignedBigInt:
                    return typeof(ulong);
                case OleDbType.UnsignedInt:
                    return typeof(uint);
                case OleDbType.UnsignedSmallInt:
                    return typeof(ushort);
                case OleDbType.UnsignedTinyInt:
                    return typeof(byte);
                case OleDbType.Variant:
                    return typeof(object);
                case OleDbType.Binary:
                    return typeof(byte[]);
                case OleDbType.Char:
                    return typeof(string);
                case OleDbType.DBTime:
                    return typeof(TimeSpan);
                case OleDbType.Guid:
                    return typeof(Guid);
                case OleDbType.LongVarBinary:
                    return typeof(byte[]);
                case OleDbType.LongVarChar:
                    return typeof(string);
                case OleDbType.LongVarWChar:
                    return typeof(string);
                case OleDbType.Numeric:
                    return typeof(decimal);
                case OleDbType.PropVariant:
                    return typeof(object);
                case OleDbType.VarBinary:
                    return typeof(byte[]);
                case OleDbType.VarChar:
                    return typeof(string);
                case OleDbType.VarNumeric:
                    return typeof(decimal);
                case OleDbType.VarWChar:
                    return typeof(string);
                case OleDbType.WChar:
                    return typeof(string);
            }
            // Codes not listed above are resolved by the base class.
            return base.GetDotNetTypeByParamType(paramType);
        }

        /// <summary>
        /// Shared utilities instance. It is used throughout for quoting object names and for
        /// building schema-qualified names.
        /// </summary>
        protected override IDBUtilities GetDBUtilities()
        {
            return TiberoDButilities.Instance;
        }

        /// <summary>
        /// Length used when a column is created without an explicit length.
        /// </summary>
        public int DefaultMaxColumnLength => 500;

        public IDictionary<string, string> CommonlyUsedStatements => DataWrapperBase.BaseCommonlyStatements;

        /// <summary>
        /// The translator is constructed around SqlTranslatorContext, but the new object is not
        /// kept. The value returned is SqlTranslatorContext itself, cast with "as", so the result
        /// is null when that context does not implement IFormulaSqlTranslator.
        /// </summary>
        public IFormulaSqlTranslator GetTranslator()
        {
            //用工厂创建SQL语法翻译器需要实现的几个方法
            new TiberoOledbServerTranslator(SqlTranslatorContext);
            return this.SqlTranslatorContext as IFormulaSqlTranslator;
        }

        public List<string> EnumerateDataSchemas()
        {
            //这个方法一般用于枚举用户权限下的数据架构，测试时您可能会发现返回 null 系统会报异常。因此这里请返回一个空 List。
            return new List<string>();
        }

        /// <summary>
        /// Returns a plain OLE DB builder. Unlike CreateConnection, it does not rewrite DataSource,
        /// read Schema or touch environment variables.
        /// </summary>
        public DbConnectionStringBuilder CreateConnectionStringBuilder(string connectionStr)
        {
            return new OleDbConnectionStringBuilder(connectionStr);
        }

        /// <summary>
        /// Empty here; schema defaulting happens in EnsureTableSchema, which uses _owner instead.
        /// </summary>
        public string GetDefaultTableSchema()
        {
            //这个方法一般用于获取用户的默认数据架构
            return "";
        }

        /// <summary>
        /// Each command shares the single connection and picks up _transaction at the moment it is
        /// created. A command made before BeginTransaction is therefore not part of that
        /// transaction.
        /// </summary>
        public override DbCommand CreateCommand()
        {
            //在数据库中创建一个新命令
            var command = _dbConnection.CreateCommand();
            //在命令上下文中设为激活的事务
            command.Transaction = _transaction;
            return command;
        }

        public override DbConnection GetConnection()
        {
            return this._dbConnection;
        }

        /// <summary>
        /// Lists foreign keys through the USER_* views, so only constraints owned by the connected
        /// user are returned. Each referencing column is paired with the columns of the constraint
        /// it refers to (constraint type 'R'). The schema and update-rule columns are returned as
        /// NULL so the result has the shape that ConvertToDbRelationInfo reads.
        /// </summary>
        public override List<FgcRelationInfo> GetRelationTable()
        {
            var sql = @"SELECT 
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
                            FROM USER_CONS_COLUMNS F INNER JOIN user_constraints C ON C.CONSTRAINT_NAME = F.CONSTRAINT_NAME
                            INNER JOIN USER_CONS_COLUMNS P ON C.R_CONSTRAINT_NAME = P.constraint_name
                            WHERE C.CONSTRAINT_TYPE = 'R'";
            DataTable ds = new DataTable();
            ds = FillTable(ds, String.Empty, String.Empty, null, sql, null);
            return ConvertToDbRelationInfo(ds);
        }

        public override DbDataAdapter CreateAdapter(DbCommand cmd)
        {
            return new OleDbDataAdapter(cmd as OleDbCommand);
        }

        /// <summary>
        /// A null or empty schema becomes _owner, and any other value is returned unchanged. For
        /// example, "" with owner APP gives APP, and "HR" stays HR. Nearly every public method
        /// calls this first.
        /// </summary>
        public override string EnsureTableSchema(string tableSchema)
        {
            if (string.IsNullOrEmpty(tableSchema))
            {
                return _owner;
            }
            return tableSchema;
        }

        /// <summary>
        /// Lists tables in the resolved schema, optionally narrowed to one name. Schema is set to
        /// "" on every result, so callers cannot read the owner from these objects.
        /// </summary>
        public List<DBTableInfo> GetDBAllTableInfo(string tableSchema = "", string tableName = "")
        {
            tableSchema = EnsureTableSchema(tableSchema);
            //初始化数据表集合
            List<DBTableInfo> tables = new List<DBTableInfo>();
            DataTable dt = this.GetAllTables(tableSchema, tableName);
            foreach (DataRow dr in dt.Rows)
            {

                DBTableInfo temp = new DBTableInfo
                {
                    //获取数据表名
                    Name = dr["TABLE_NAME"] as string,
                    //获取数据库类型
                    DBType = DatabaseWrapperType,
                    //获取架构名称
                    Schema = ""
                };

                tables.Add(temp);
            }
            return tables;
        }

        /// <summary>
        /// Lists views the same way GetDBAllTableInfo lists tables, using GetAllViews. Schema is
        /// always "".
        /// </summary>
        public List<DBViewInfo> GetDBAllViewInfo(string tableSchema = "", string tableName = "")
        {
            tableSchema = EnsureTableSchema(tableSchema);
            List<DBViewInfo> tables = new List<DBViewInfo>();

            DataTable dt = this.GetAllViews(tableSchema, tableName);
            foreach (DataRow dr in dt.Rows)
            {
                // Checked for each row, but the answer depends only on the result's columns. When
                // ALL_VIEWS has no READ_ONLY column, every view is reported as not updatable. When
                // it has one, only views with "N" are updatable.
                bool readOnly = dt.Columns.Contains("READ_ONLY");

                DBViewInfo temp = new DBViewInfo()
                {
                    //获取 视图名
                    Name = dr["VIEW_NAME"] as string,
                    //获取架构名称
                    Schema = "",
                    //数据库类型
                    DBType = DatabaseWrapperType,
                    //是否可修改
                    IsUpdatable = readOnly ? Equals(dr["READ_ONLY"], "N") : false
                };
                tables.Add(temp);
            }
            return tables;
        }

        /// <summary>
        /// The order matters. The catalog columns are read first, and they both limit the empty
        /// select and supply NULLABLE for AddRequired. TableName must be set before the primary
        /// key, unique and default steps, because they look up constraints and defaults by
        /// schema.TableName.
        /// </summary>
        public override DataTable GetTableDefine(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            //设置约束和数据类型
            DataTable schema = this.GetValidColumn(tableSchema, tableName);
            // 获取没有约束信息和数据类型的架构
            DataTable result = GetTableBaseSchema(tableSchema, tableName, schema);
            result.TableName = tableName;
            //添加必填约束
            AddRequired(result, schema);
            //添加主键约束
            AddPrimaryKey(result, tableSchema);
            //添加唯一约束
            AddUnique(tableSchema, result);
            //添加默认值约束
            AddDefaultValueAndColumnType(result, tableSchema);
            return result;
        }

        /// <summary>
        /// The catalog query already filters on the exact table name. The in-memory compare then
        /// ignores case, so the name must still match the stored case exactly for any row to come
        /// back.
        /// </summary>
        public override bool IsTableExist(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            List<DBTableInfo> allTableInfo = this.GetDBAllTableInfo(tableSchema, tableName);
            return allTableInfo.Any(a => a.Name.Equals(tableName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Loads every view in the schema and compares names in memory, ignoring case. This differs
        /// from IsTableExist, which filters in SQL.
        /// </summary>
        public bool IsViewExist(string tableSchema, string viewName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            return GetDBAllViewInfo(tableSchema, "").Any(a => a.Name.Equals(viewName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Resolves the parameter type in a fixed order. First, the declared column type is cleaned
        /// with _dataTypeFilterRegex and looked up in _specialDataTypeMappingDict. Next, it is
        /// parsed as an OleDbType name, ignoring case. Last, the type is inferred from the value's
        /// runtime type. For example, "NUMBER" becomes Numeric through the dictionary, "VarChar"
        /// parses directly, and an undeclared bool true becomes Numeric with value 1.
        /// </summary>
        public override DbParameter CreateDBDbParameter(string name, object value, ColumnInfo columnInfo)
        {
            var retParameter = new OleDbParameter(name, value);

            var dataType = columnInfo.DataType;

            // The regex cleans the declared type before both lookups; when DataType is null this
            // step and the dictionary lookup are skipped.
            if (dataType != null) dataType = _dataTypeFilterRegex.Replace(dataType, string.Empty);

            OleDbType dbType;
            if (dataType != null && _specialDataTypeMappingDict.TryGetValue(dataType, out dbType))
            {
                retParameter.OleDbType = dbType;
                return retParameter;
            }

            // Enum.TryParse returns false for null or unknown names, so the code then falls
            // through to the value-based rules.
            var ret = Enum.TryParse(dataType, true, out dbType);
            if (ret)
            {
                retParameter.OleDbType = dbType;
                return retParameter;
            }

            // The value-based fallbacks build a new parameter rather than adjusting retParameter.
            // If no rule matches, the untyped parameter from the first line is returned.
            var valueType = value.GetType();
            if (TypeUtilities.IsDateTime(valueType))
            {
                return new OleDbParameter(name, OleDbType.DBTimeStamp) { Value = value };
            }
            if (TypeUtilities.IsTimeSpan(valueType))
            {
                return new OleDbParameter(name, OleDbType.DBTime) { Value = value };
            }
            if (TypeUtilities.IsNumber(valueType))
            {
                return new OleDbParameter(name, OleDbType.Numeric) { Value = value };
            }
            if (TypeUtilities.IsBool(valueType))
            {
                // Booleans are sent as numbers 1 or 0, matching the NUMBER mapping above.
                return new OleDbParameter(name, OleDbType.Numeric) { Value = (bool)value ? 1 : 0 };
            }
            return retParameter;
        }

        /// <summary>
        /// Maps declared column types to OLE DB types where the type name is not itself an
        /// OleDbType name. The keys are compared case-sensitively, because the default string
        /// comparer is used. CLOB and BLOB are both sent as VarChar, and every date and timestamp
        /// variant is sent as DBTimeStamp.
        /// </summary>
        private static readonly Dictionary<string, OleDbType> _specialDataTypeMappingDict =
            new Dictionary<string, OleDbType>()
            {
                {"DATE", OleDbType.DBTimeStamp},
                {"TIMESTAMP", OleDbType.DBTimeStamp},
                {"TIMESTAMP WITH LOCAL TIME ZONE", OleDbType.DBTimeStamp},
                {"TIMESTAMP WITH TIME ZONE", OleDbType.DBTimeStamp},
                {"TIME", OleDbType.DBTime},
                {"CLOB", OleDbType.VarChar},
                {"BLOB", OleDbType.VarChar},
                {"NUMBER", OleDbType.Numeric},
            };

        /// <summary>
        /// 获取当前有权限的所有的表的信息
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <returns></returns>
        private DataTable GetAllTables(string tableSchema = "", string tableName = "")
        {
            // Because EnsureTableSchema turns an empty schema into _owner, the owner-specific
            // query below replaces the first one whenever _owner is set. The query that excludes
            // system users is used only when both the argument and _owner are empty.
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable dt = new DataTable();
            string conditionTableName = "";
            var parameters = new List<DbParameter>();
            var sql = string.Format(@"SELECT OWNER AS TABLE_SCHEMA , TABLE_NAME FROM ALL_TABLES WHERE TEMPORARY = 'NO' 
                               AND OWNER not in ({0}) {1} ", TiberoDButilities.SYSUSERS(_owner), conditionTableName);
            if (!string.IsNullOrEmpty(tableSchema))
            {
                // This branch accepts TEMPORARY as either 'NO' or 'N'.
                sql = @"SELECT OWNER AS TABLE_SCHEMA , TABLE_NAME FROM ALL_TABLES WHERE (TEMPORARY = 'NO' OR TEMPORARY='N')
                               AND OWNER = :p0 ";
                parameters.Add(new OleDbParameter(":p0", tableSchema));
            }
            if (!string.IsNullOrEmpty(tableName))
            {
                // Adds the name filter and its parameter after the schema parameter, which keeps
                // the parameter order the same as the placeholder order in the text.
                conditionTableName = " and TABLE_NAME =:p1 ";
                parameters.Add(new OleDbParameter(":p1", tableName));
            }
            // The name condition is added to the end of whichever base query was chosen.
            sql = string.Format(sql + " {0} ", conditionTableName);

            return FillData(sql, dt, parameters);
        }

        /// <summary>
        /// 获取所有的非空,key,默认值的信息（非空key在AddRequired添加）
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private DataTable GetValidColumn(string tableSchema, string tableName)
        {
            // Returns the raw all_tab_cols rows for the table, in column_id order, after
            // DATATYPEFILTERCLAUSE has been applied. Callers read COLUMN_NAME for the select list
            // and NULLABLE for required columns.
            tableSchema = EnsureTableSchema(tableSchema);
            string sql =
                $"select * from all_tab_cols where table_name = :p0 and {DATATYPEFILTERCLAUSE} and owner =:p1 order by column_id";

            var parameters = new List<DbParameter>();

            // Added in placeholder order (:p0 then :p1), which matters because OLE DB binds
            // parameters by position.
            parameters.Add(new OleDbParameter(":p0", tableName));
            parameters.Add(new OleDbParameter(":p1", tableSchema));

            var dt = FillData(sql, null, parameters);
            return dt;
        }

        private DataTable GetTableBaseSchema(string tableSchema, string tableName, DataTable validateColumns)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            //因为Oracle中没有LIMIT这个东西，我们通过设置rownum < 0来原生的方式获取到架构信息
            string countCommandSql = $"select {GetValideColumnSql(validateColumns)} from {TiberoDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} where rownum < 0";
            return FillData(countCommandSql, null);
        }

        /// <summary>
        /// 获取一个可用的sql列名表达式用来获取表定义
        /// !注意，如果获取不到任何一列，必须返回`*`
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string GetValideColumnSql(DataTable dt)
        {
            // Builds a comma-separated list of the columns in dt, each passed through
            // GetObjectNameWithSeparator. For example, rows ID and NAME give the two wrapped names
            // joined by a comma, with the trailing comma trimmed. When dt is null, has no rows or
            // lacks COLUMN_NAME, the result is "*", so the select always has a column list.
            var builder = new StringBuilder();
            if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("COLUMN_NAME"))
            {
                foreach (DataRow row in dt.Rows)
                {
                    builder.Append(TiberoDButilities.Instance.GetObjectNameWithSeparator(row["COLUMN_NAME"].ToString()));
                    builder.Append(",");
                }
            }
            else
            {
                builder.Append("*");
            }
            return builder.ToString().TrimEnd(',');
        }

        /// <summary>
        /// 添加必填约束
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="supportColumn"></param>
        private void AddRequired(DataTable schema, DataTable supportColumn)
        {
            foreach (DataColumn column in schema.Columns)
            {
                // Column names are compared case-sensitively, and only NULLABLE equal to "N" marks
                // a column as required. Columns not found in the catalog rows keep the AllowDBNull
                // value they got from the fill.
                if (supportColumn.AsEnumerable().Any(row => column.ColumnName == row.Field<string>("COLUMN_NAME") && "N" == row.Field<string>("NULLABLE")))
                {
                    column.AllowDBNull = false;
                }
            }
        }

        /// <summary>
        /// 添加主键约束
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="tableSchema"></param>
        private void AddPrimaryKey(DataTable schema, string tableSchema)
        {
            // Primary key column names are matched to schema columns ignoring case. Any PrimaryKey
            // the fill already set is then merged in, skipping exact-name duplicates, so existing
            // key columns are kept even if the constraint query does not list them.
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable key = this.GetAllSpecificConstraint(TiberoWrapperConstraintType.PrimaryKey, tableSchema, schema.TableName, null);
            List<DataColumn> columns = new List<DataColumn>();
            var keyColumnNames = key.AsEnumerable().Select(a => a.Field<string>("COLUMN_NAME")).ToList();
            foreach (DataColumn column in schema.Columns)
            {
                if (keyColumnNames.Any(a => column.ColumnName.ToUpper() == a.ToUpper()))
                {
                    columns.Add(column);
                }
            }
            foreach (DataColumn column in schema.PrimaryKey)
            {
                if (!columns.Any(a => a.ColumnName == column.ColumnName))
                {
                    columns.Add(column);
                }
            }
            schema.PrimaryKey = columns.ToArray();
        }

        /// <summary>
        /// Marks a column as unique when a unique constraint lists it (name compared ignoring case)
        /// or when the DataColumn is already Unique. Only the "ForguncyUnique" extended property is
        /// set, as the string "true"; the DataColumn's own Unique flag is not changed.
        /// </summary>
        private void AddUnique(string tableSchema, DataTable schema)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable uniqueResult = this.GetAllSpecificConstraint(TiberoWrapperConstraintType.Unique, tableSchema, schema.TableName, null);

            foreach (DataColumn column in schema.Columns)
            {
                if (uniqueResult.AsEnumerable().Any(row => row.Field<string>("COLUMN_NAME")?.ToLower() == column.ColumnName.ToLower()))
                {
                    column.ExtendedProperties["ForguncyUnique"] = "true";
                }
                else if (column.Unique)
                {
                    column.ExtendedProperties["ForguncyUnique"] = "true";
                }
            }
        }

        /// <summary>
        /// Each filter is optional and brings its own parameter. Parameters are added in the same
        /// order their placeholders appear in the final SQL (:p0 through :p4), since OLE DB binds
        /// by position. The schema is bound twice, once for the join subquery and once for
        /// cc.owner, because every occurrence needs its own parameter.
        /// </summary>
        private DataTable GetAllSpecificConstraint(TiberoWrapperConstraintType constraintType, string tableSchema, string tableName, string columnName)
        {
            var type = this.GetConstraintTypeString(constraintType);
            string realTableName = "";
            string realColumnName = "";
            string constraintTypeCondition = "";
            string realSchemaName = "";
            string tableSchemaCondition = "";
            var realTableSchema = EnsureTableSchema(tableSchema);
            var parameters = new List<DbParameter>();
            if (!string.IsNullOrEmpty(realTableSchema))
            {
                // Placed at {0}, right after the parenthesised ON clause and before WHERE, so this
                // subquery becomes part of the join condition.
                tableSchemaCondition = " AND cc.table_name in (select table_name from  all_tables  where owner = :p0) ";
                parameters.Add(new OleDbParameter(":p0", realTableSchema));
            }
            // A null type string (for example from TiberoWrapperConstraintType.All) adds no type
            // filter, so constraints of every type are returned.
            if (!string.IsNullOrEmpty(type))
            {
                constraintTypeCondition = " and c.constraint_type = :p1 ";
                parameters.Add(new OleDbParameter(":p1", type));
            }
            if (!string.IsNullOrEmpty(tableName))
            {
                realTableName = " AND c.table_name = :p2 ";
                parameters.Add(new OleDbParameter(":p2", tableName));
            }
            if (!string.IsNullOrEmpty(columnName))
            {
                realColumnName = " AND cc.column_name = :p3 ";
                parameters.Add(new OleDbParameter(":p3", columnName));
            }
            if (!string.IsNullOrEmpty(realTableSchema))
            {
                realSchemaName = " AND cc.owner = :p4 ";
                parameters.Add(new OleDbParameter(":p4", realTableSchema));
            }
            string sql = string.Format(@"SELECT cc.*,c.constraint_type FROM all_constraints c 
                    JOIN all_cons_columns cc ON(c.owner = cc.owner AND c.constraint_name = cc.constraint_name and c.table_name = cc.table_name) 
                   {0} WHERE 1=1 {1}{2}{3}{4}", tableSchemaCondition, constraintTypeCondition, realTableName, realColumnName, realSchemaName);
            return FillData(sql, null, parameters);
        }

        /// <summary>
        /// Only PrimaryKey and Unique have a code. Every other value gives null, which
        /// GetAllSpecificConstraint reads as "no type filter".
        /// </summary>
        private string GetConstraintTypeString(TiberoWrapperConstraintType type)
        {
            switch (type)
            {
                case TiberoWrapperConstraintType.PrimaryKey:
                    return "P";
                case TiberoWrapperConstraintType.Unique:
                    return "U";
            }
            return null;
        }

        /// <summary>
        /// Uses one catalog query per table and then matches rows to columns by exact name. The
        /// constant '' AS CHARACTER_LENGTH gives AddColumnType a column it can write into. Columns
        /// without a matching row keep the default value and type they already have.
        /// </summary>
        private void AddDefaultValueAndColumnType(DataTable schema, string tableSchema)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string defaultSql =
                "Select COLUMN_NAME, DATA_DEFAULT, DATA_TYPE,'' AS CHARACTER_LENGTH, CHAR_LENGTH from ALL_TAB_COLUMNS where TABLE_NAME = :p0 AND OWNER =:p1";

            var defaultParameters = new List<DbParameter>()
            {
                new OleDbParameter(":p0", schema.TableName),
                new OleDbParameter(":p1", tableSchema)
            };

            DataTable defaultResult = this.FillData(defaultSql, null, defaultParameters);

            foreach (DataColumn column in schema.Columns)
            {
                DataRow dr = defaultResult.AsEnumerable().FirstOrDefault(r => r.Field<string>("COLUMN_NAME") == column.ColumnName);
                if (dr != null)
                {
                    this.AddDefaultValue(column, dr["DATA_DEFAULT"]);
                    this.AddColumnType(column, dr);
                }
            }
        }

        /// <summary>
        /// A default that is the literal text "NULL" is ignored. Otherwise the raw catalog value is
        /// stored in "LinkedDBColumnDefaultValue" before conversion. A string default is then
        /// turned into display text by GetDefaultValueShowStr and converted to the column's CLR
        /// type. Any conversion error is logged as a warning and swallowed, so the raw value stays
        /// recorded while DefaultValue is left as it was.
        /// </summary>
        private void AddDefaultValue(DataColumn column, object defaultValue)
        {
            try
            {
                if ((defaultValue as string) == "NULL")
                {
                    return;
                }

                column.ExtendedProperties["LinkedDBColumnDefaultValue"] = defaultValue;
                if (defaultValue is string)
                {
                    defaultValue = TiberoDButilities.Instance.GetDefaultValueShowStr((string)defaultValue);
                }
                column.DefaultValue = SuperConverter.Convert(defaultValue, column.DataType);
            }
            catch (Exception ex)
            {
                GrapeCity.Forguncy.Log.Logger.Exception(ex, "AddDefaultValue", Microsoft.Extensions.Logging.LogLevel.Warning);
            }
        }

        /// <summary>
        /// Copies CHAR_LENGTH into the CHARACTER_LENGTH slot. A length of "0" is cleared to an
        /// empty string, so types with no character length do not report zero. SetColumnDBType is
        /// then called with the row whether or not DATA_TYPE was present.
        /// </summary>
        private void AddColumnType(DataColumn column, System.Data.DataRow dr)
        {
            object dataType = dr["DATA_TYPE"];
            if (dataType != null && dataType != DBNull.Value)
            {
                dr["CHARACTER_LENGTH"] = dr["CHAR_LENGTH"];
                var fgcSupportLengthTypes = new List<string>();
                if (fgcSupportLengthTypes.Contains(dataType.ToString()) || dr["CHARACTER_LENGTH"]?.ToString() == "0")
                {
                    dr["CHARACTER_LENGTH"] = "";
                }
            }
            column.SetColumnDBType(dr);
        }

        /// <summary>
        /// Works like GetAllTables, but over ALL_VIEWS and returns every view column. The view-name
        /// filter is added after the schema parameter, keeping the parameter order the same as the
        /// placeholder order.
        /// </summary>
        private DataTable GetAllViews(string tableSchema = "", string tableName = "")
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string conditionViewName = "";
            var parameters = new List<DbParameter>();
            string sql = string.Format(@"SELECT * FROM ALL_VIEWS WHERE OWNER not in ({0}) {1} ", TiberoDButilities.SYSUSERS(_owner), conditionViewName);
            if (!string.IsNullOrEmpty(tableSchema))
            {
                sql = @"SELECT * FROM ALL_VIEWS WHERE OWNER = :p0 ";
                parameters.Add(new OleDbParameter(":p0", tableSchema));
            }
            if (!string.IsNullOrEmpty(tableName))
            {
                conditionViewName = " and VIEW_NAME =:p1 ";
                parameters.Add(new OleDbParameter(":p1", tableName));
            }
            sql = string.Format(sql + " {0} ", conditionViewName);

            return FillData(sql, null, parameters);
        }

        /// <summary>
        /// Passes straight to the base implementation without resolving the schema first.
        /// </summary>
        public override async Task DeleteRowAsync(string tableSchema, string tableName, List<Dictionary<string, object>> query)
        {
            await base.DeleteRowAsync(tableSchema, tableName, query);
        }

        /// <summary>
        /// The command comes from CreateCommand, so it joins any open transaction.
        /// RemoveRowVersionColumn is applied to rowValue before the SQL is built, and that same
        /// dictionary is then stored as LastInsertValues.
        /// </summary>
        public override async Task InsertRowAsync(string tableSchema, string tableName, Dictionary<string, object> rowValue, Dictionary<string, string> typeDic)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            using (var command = CreateCommand() as OleDbCommand)
            {
                RemoveRowVersionColumn(rowValue);

                var sqlBuilder = new InsertValuesSqlBuilder(tableSchema, tableName, rowValue);
                command.CommandText = sqlBuilder.GetInsertValuesSqlBuilder();

                try
                {
                    // 添加参数
                    sqlBuilder.GetInsertValuesParameters(command.Parameters);

                    //获取返回值
                    var sqlRequestValue = await command.ForguncyExecuteScalarAsync(Logs);
                    var sqlLastId = sqlRequestValue?.ToString();
                    // long.TryParse sets id to 0 when the scalar is null or not an integer. For
                    // example, "42" gives LastInsertId 42, while null gives 0.
                    long.TryParse(sqlLastId, out long id);
                    LastInsertId = id;
                    LastInsertValues = rowValue;
                }
                catch (System.Exception ex)
                {
                    // The failed SQL text is logged and the exception is rethrown unchanged.
                    GrapeCity.Forguncy.Log.Logger.Exception(ex, command.CommandText, "InsertRowAsync");
                    throw;
                }
            }
        }

        /// <summary>
        /// The transaction is opened before any insert, so every command InsertRowAsync creates
        /// through CreateCommand joins it. Success returns null and failure returns the exception
        /// message after rolling back. Callers therefore check the returned string instead of
        /// catching.
        /// </summary>
        protected override async Task<string> InsertRowsAsync(string tableSchema, string tableName, List<Dictionary<string, object>> rowValues, Dictionary<string, string> typeDic, bool isSwitchIdentitySetting = false, bool isIdentityInsertOn = true)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            //开启事务
            BeginTransaction();
            try
            {
                if (isSwitchIdentitySetting)
                    SwitchIdentityInsertSetting(isIdentityInsertOn, tableSchema, tableName);
                try
                {
                    foreach (var item in rowValues)
                    {
                        // Each row is awaited before the next starts, so inserts run one at a
                        // time, in list order, on the shared connection.
                        await Task.Run(async () =>
                        {
                            await InsertRowAsync(tableSchema, tableName, item, typeDic);
                        });
                    }
                }
                finally
                {
                    // The identity setting is restored in finally, before commit or rollback, even
                    // when an insert fails.
                    if (isSwitchIdentitySetting) SwitchIdentityInsertSetting(false, tableSchema, tableName);
                }
                //提交事务
                CommitTransaction();
                return null;
            }
            catch (Exception e)
            {
                GrapeCity.Forguncy.Log.Logger.Exception(e, null, Microsoft.Extensions.Logging.LogLevel.Warning);
                //回滚事务
                RollbackTransaction();
                return e.Message;
            }
        }

        public override async Task<int> UpdateRowAsync(DataTable dataTable, Dictionary<string, object> newValues, List<Dictionary<string, object>> queryInfo, string tableSchema = null)
        {
            return await base.UpdateRowAsync(dataTable, newValues, queryInfo, tableSchema);
        }


        #region 自增列处理

        /// <summary>
        /// Does nothing for this database, so the identity switching in InsertRowsAsync has no
        /// effect.
        /// </summary>
        public override void SwitchIdentityInsertSetting(bool Open, string tableSchema, string tableName, List<string> columnNames = null)
        {
        }

        #endregion

        #region 存储过程相关

        /// <summary>
        /// Reads the procedure source lines from ALL_SOURCE for the given name and owner. Lines
        /// that are blank after trimming are dropped, the rest are joined with newlines, and the
        /// whole text is trimmed.
        /// </summary>
        public string GetStoredProcedureCreateSql(string tableSchema, string storedProcedureName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            var sql = "SELECT TEXT FROM ALL_SOURCE WHERE Name = :p0 AND OWNER = :p1 ";
            var parameters = new List<DbParameter>();
            parameters.Add(new OleDbParameter(":p0", storedProcedureName));
            parameters.Add(new OleDbParameter(":p1", tableSchema));

            var results = this.FillData(sql, null, parameters);
            StringBuilder returnStr = new StringBuilder();
            foreach (DataRow item in results.Rows)
            {
                var t = item["TEXT"].ToString();
                if (!t.Trim().IsEmpty())
                {
                    returnStr.AppendLine(t);
                }
            }
            return returnStr.ToString().Trim();
        }

        /// <summary>
        /// The left join gives one row per argument, or one row with null argument columns for a
        /// procedure that has none. Rows are ordered by procedure name and position, so parameters
        /// are added in position order. Procedures are grouped by their bare name, because
        /// NameWithSchema is set to and compared with row["Name"].
        /// </summary>
        public List<FgcStoredProcedureInfo> GetStoredProcedureInfos(string tableSchema = "")
        {
            tableSchema = EnsureTableSchema(tableSchema);
            var result = new List<FgcStoredProcedureInfo>();
            using (var command = this.CreateCommand() as OleDbCommand)
            {
                command.CommandTimeout = 0;
                var parameters = new List<DbParameter>();

                string sql = @"select a.object_name as Name, b.argument_name as ParName, a.owner as oSchema,b.position as Sequence, b.in_out as InOut, b.DATA_TYPE as DataType from all_objects a left join all_arguments b on a.object_id = b.object_id where a.object_type in ('PROCEDURE')  ";
                // With no schema, procedures of the owners returned by SYSUSERS are excluded;
                // otherwise only the given owner is read.
                if (string.IsNullOrEmpty(tableSchema))
                {
                    sql += string.Format("and a.owner not in ({0})", TiberoDButilities.SYSUSERS(_owner));
                }
                else
                {
                    sql += " and a.owner = :p0 ";
                    parameters.Add(new OleDbParameter(":p0", tableSchema));
                }
                sql += " order by a.object_name, b.position ";

                var tables = this.FillData(sql, null, parameters);
                foreach (DataRow row in tables.Rows)
                {
                    var name = TiberoDButilities.Instance.GetWrapperFullName(row["Name"]?.ToString(), row["oSchema"]?.ToString());
                    var parName = row["ParName"]?.ToString();
                    var sequence = row["Sequence"]?.ToString();
                    var inOut = row["InOut"]?.ToString();
                    var dataType = row["DataType"]?.ToString();
                    // The full name is used only to decide whether the row names a procedure at
                    // all.
                    if (!string.IsNullOrEmpty(name))
                    {
                        var item = result.FirstOrDefault(a => a.NameWithSchema == row["Name"]?.ToString());
                        if (item == null)
                        {
                            item = new FgcStoredProcedureInfo
                            {
                                Name = row["Name"]?.ToString(),
                                NameWithSchema = row["Name"]?.ToString(),
                                Parameters = new List<FgcParameterInfo>()
                            };
                            result.Add(item);
                        }
                        //添加参数
                        if (!string.IsNullOrEmpty(parName))
                        {
                            FgcParameterInfo fPar = new FgcParameterInfo();
                            fPar.Name = parName;
                            if (!string.IsNullOrEmpty(dataType))
                            {
                                fPar.DataType = Common.GetTiberoSupportDataTypeStr(dataType).ToString();
                            }
                            if (!string.IsNullOrEmpty(sequence))
                            {
                                // Sequence comes from the argument position; int.Parse throws on
                                // text that is not an integer.
                                fPar.Sequence = int.Parse(sequence);
                            }
                            // IN, OUT and IN/OUT are compared ignoring case. Any other direction
                            // text is treated as the return value.
                            if (inOut.ToLowerInvariant() == "in")
                            {
                                fPar.ParDirection = ParameterDirection.Input;
                            }
                            else if (inOut.ToLowerInvariant() == "out")
                            {
                                fPar.ParDirection = ParameterDirection.Output;
                            }
                            else if (inOut.ToLowerInvariant() == "in/out")
                            {
                                fPar.ParDirection = ParameterDirection.InputOutput;
                            }
                            else
                            {
                                fPar.ParDirection = ParameterDirection.ReturnValue;
                            }
                            item.Parameters.Add(fPar);
                        }
                    }
                }
            }

            // Display and specific names are copied from the bare procedure name for every entry.
            result.ForEach(p =>
            {
                p.SpecificName = p.Name;
                p.DisplayName = p.Name;
            });
            return result;
        }

        /// <summary>
        /// Calls the procedure by its schema-qualified name. Output parameters and any result set
        /// are returned together. CommandTimeout 0 removes the time limit for long-running
        /// procedures.
        /// </summary>
        public async Task<IStoredProcedureResult> ExecuteStoredProcedureAsync(string tableSchema, string proName, List<FgcStoredProcedureParameter> parList)
        {
            using (var command = this.CreateCommand() as OleDbCommand)
            {
                proName = TiberoDButilities.Instance.GetWrapperFullName(proName, EnsureTableSchema(tableSchema));
                command.CommandType = CommandType.StoredProcedure;
                command.CommandTimeout = 0;
                command.CommandText = $"{proName}";

                StringBuilder valueString = new StringBuilder();
                // Parameters are added in Sequence order because OLE DB binds them by position,
                // not by name.
                foreach (FgcStoredProcedureParameter par in parList.OrderBy(a => a.Sequence).ToList())
                {
                    string parameterName = ":" + par.Name;
                    valueString.Append($"{parameterName},");

                    OleDbType parType = Common.GetTiberoSupportDataTypeStr(par.DataType);
                    command.Parameters.Add(new OleDbParameter(parameterName, parType));
                    command.Parameters[parameterName].Direction = par.Direction;
                    // Null values are sent as DBNull, and date-like types are converted to
                    // DateTime by GetParValue first.
                    command.Parameters[parameterName].Value = GetParValue(par) ?? DBNull.Value;
                    // DbType follows the OleDbType chosen above. Object and string parameters get
                    // a fixed size of 65535, which gives output values a buffer large enough to
                    // come back.
                    if (command.Parameters[parameterName].DbType == DbType.Object || command.Parameters[parameterName].DbType == DbType.String)
                    {
                        command.Parameters[parameterName].Size = 65535;
                    }
                }

                // 填充结果集
                DataTable dataTable = new DataTable();
                try
                {
                    using (var reader = await command.ForguncyExecuteReaderAsync(Logs))
                    {
                        // Columns are created only when rows exist, so a procedure that returns an
                        // empty result set gives a DataTable with no columns. Every column is
                        // typed as object.
                        if (reader.HasRows)
                        {
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                dataTable.Columns.Add(reader.GetName(i), typeof(object));
                            }

                            while (await reader.ReadAsync())
                            {
                                DataRow row = dataTable.NewRow();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    row[i] = reader.GetValue(i);
                                }
                                dataTable.Rows.Add(row);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    GrapeCity.Forguncy.Log.Logger.Exception(ex, command.CommandText, "ExecuteStoredProcedureAsync");
                    throw;
                }

                // 组合返回参数
                List<FgcStoredProcedureParameter> parameterResults = new List<FgcStoredProcedureParameter>();

                // Output values are read after the reader's using block has ended. ADO.NET fills
                // output parameters only once the reader is closed.
                foreach (FgcStoredProcedureParameter par in parList)
                {
                    // Every non-input parameter (output, input-output or return value) is cloned
                    // with its returned value; input parameters are left out.
                    if (par.Direction != ParameterDirection.Input)
                    {
                        FgcStoredProcedureParameter returnPar = par.Clone() as FgcStoredProcedureParameter;
                        returnPar.Value = command.Parameters[":" + returnPar.Name].Value;
                        parameterResults.Add(returnPar);
                    }
                }

                var result = new FgcStoredProcedureResult()
                {
                    Parameters = parameterResults?.ToArray(),
                    Result = dataTable
                };
                return result;
            }
        }

        /// <summary>
        /// The declared type name is compared, ignoring case, with the names of OdbcType.Time,
        /// DateTime, Date and Timestamp. For example, "datetime" or "DATE" sends the value through
        /// SuperConverter to DateTime, while any other type passes the value unchanged.
        /// </summary>
        private object GetParValue(IStoredProcedureParameter par)
        {
            if (par.DataType?.ToLower() == OdbcType.Time.ToString().ToLower() || par.DataType?.ToLower() == OdbcType.DateTime.ToString().ToLower() ||
                par.DataType?.ToLower() == OdbcType.Date.ToString().ToLower() || par.DataType?.ToLower() == OdbcType.Timestamp.ToString().ToLower())
            {
                return SuperConverter.Convert(par.Value, typeof(DateTime));
            }
            return par.Value;
        }

        #endregion

        /// <summary>
        /// Replaces _transaction with a new one on the shared connection. Only commands created
        /// after this call, through CreateCommand, are part of it.
        /// </summary>
        public override void BeginTransaction(IsolationLevel? isolationLevel = null, bool closeFk = false)
        {
            if (isolationLevel != null)
            {
                _transaction = _dbConnection.BeginTransaction(isolationLevel.Value);
            }
            else
            {
                _transaction = _dbConnection.BeginTransaction();
            }
        }

        /// <summary>
        /// Does nothing when no transaction is open. Otherwise it commits and clears the field, so
        /// later commands run outside any transaction.
        /// </summary>
        public override void CommitTransaction()
        {
            if (_transaction == null) return;
            _transaction.Commit();
            _transaction = null;
        }

        /// <summary>
        /// Rolls back and clears the field, so commands created later are not attached to the
        /// finished transaction.
        /// </summary>
        public override void RollbackTransaction()
        {
            _transaction.Rollback();
            _transaction = null;
        }

        /// <summary>
        /// Declared with "new", so the base method is hidden, not overridden. Each dictionary entry
        /// becomes an OleDbParameter through CreateParameter, and a null dictionary passes null
        /// parameters.
        /// </summary>
        public new Task<object> ExecuteSqlAsync(string sqlStatement, IDictionary<string, (object Value, int? DBType)> parameters, int secondTimeout)
        {
            return DoSqlExecutionAsync(sqlStatement, parameters?.Select(CreateParameter).ToArray(), secondTimeout);
        }

        /// <summary>
        /// When a DB type code is given, it is cast to OleDbType and the value is converted by
        /// ConvertParameterValue to suit it. Without one, OleDbParameter infers the type from the
        /// value.
        /// </summary>
        private OleDbParameter CreateParameter(KeyValuePair<string, (object Value, int? DBType)> item)
        {
            if (item.Value.DBType != null)
                return new OleDbParameter(item.Key, (OleDbType)item.Value.DBType)
                {
                    Value = ConvertParameterValue(item.Value.Value, item.Key, (int)item.Value.DBType)
                };
            return new OleDbParameter(item.Key, item.Value.Value);
        }

        #region 添加数据表

        /// <summary>
        /// Runs the generated CREATE TABLE first. When the update-help column option is on, it then
        /// adds a non-unique index on FGC_UpdateHelp. An index failure is only logged as a warning,
        /// so the new table is kept without the index.
        /// </summary>
        public override void CreateTable(string tableSchema, DataTable dataTable, FgcCreateTableOptions options = null,CreateObjectOption createObjectOption = CreateObjectOption.DropFirst)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string sql = TableSqlBuilder.GetCreateTableSql(tableSchema, dataTable, options);

            ExecuteNoneQueryIgnoreOverflowException(sql);
            if (options?.AutoCreateUpdateHelpColumn == true)
            {
                try
                {
                    this.AddOrUpdateTableIndexes(tableSchema, dataTable.TableName, FgcDBNameManager.UpdateHelpColumnTableIndexName,Enumerable.Repeat(new DBIndexColumn(){ColumnName = "FGC_UpdateHelp" },1),false);
                }
                catch (Exception ex)
                {
                    GrapeCity.Forguncy.Log.Logger.Exception(ex, null, Microsoft.Extensions.Logging.LogLevel.Warning);
                }
            }
        }

        /// <summary>
        /// Drops the table and then refreshes the cached schema for that name, so stale column data
        /// is not reused.
        /// </summary>
        public void DeleteTable(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string sql = TableSqlBuilder.GetDropTableSql(tableSchema, tableName);
            ExecuteNoneQueryIgnoreOverflowException(sql);

            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// Both the old and new names are refreshed in the cache, because the old entry must go and
        /// the new one must be reloaded.
        /// </summary>
        public void RenameTable(string tableSchema, string oldName, string newName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string sql = TableSqlBuilder.GetRenameTableSql(tableSchema, oldName, newName);
            ExecuteNoneQueryIgnoreOverflowException(sql);
            UpdateTableSchemaCache(oldName, tableSchema);
            UpdateTableSchemaCache(newName, tableSchema);
        }

        /// <summary>
        /// Drops and then recreates the index under the same name, so one call both adds and
        /// replaces an index. An error from either statement is rethrown by the executor, so a
        /// failed create leaves the index dropped.
        /// </summary>
        public void AddOrUpdateTableIndexes(string tableSchema, string tableName, string indexName,
            IEnumerable<DBIndexColumn> indexColumns, bool isUnique = false)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            //先删除
            string sql1 = TableSqlBuilder.GetDropIndexSql(tableSchema, tableName, indexName);
            this.ExecuteNoneQueryIgnoreOverflowException(sql1);
            //再创建
            string sql2 = TableSqlBuilder.GetCreateNonclusteredIndexesSql(tableSchema, tableName, indexName,
                indexColumns.Select(ic => ic.ColumnName).ToList(), isUnique);
            this.ExecuteNoneQueryIgnoreOverflowException(sql2);
        }

        /// <summary>
        /// Creates the table and then inserts dataTable's rows one at a time. Each insert commits
        /// on its own unless a transaction is already open. The schema cache is refreshed only
        /// after every row has been inserted.
        /// </summary>
        public override void AddTable(string tableSchema, DataTable dataTable, FgcCreateTableOptions option = null, Action<int> reportProgress = null)
        {
            this.CreateTable(tableSchema, dataTable, option);
            // 如果没有自动创建ID而又添加了主键约束，就代表设置了手动输入ID，而手动输入ID一般都是汉字，会超过250的有效长度
            DataColumn[] primaryKeys = dataTable.PrimaryKey;
            // With AutoCreateID, the key columns are read back from the created table, since the
            // database may have added an ID column that dataTable does not contain.
            if (option?.AutoCreateID == true)
            {
                // 如果发现dataTable没有主键，就只转换ID，这样就能跟踪修改一般列的代码联系起来
                primaryKeys = this.GetDataTableSchema(dataTable.TableName, tableSchema).PrimaryKey;
            }

            // Always built here because SettingParameterTypeWhenUpdate is true. It maps each
            // column name to its declared data type.
            var typeDic = this.SettingParameterTypeWhenUpdate ? this.GetTableDataTypeInfo(dataTable.TableName, tableSchema).ToDictionary(a => a.Key, a => a.Value.DataType) : null;

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                if (i % 1000 == 0)
                {
                    reportProgress?.Invoke(i / dataTable.Rows.Count);
                }
                var valueList = new Dictionary<string, object>();
                for (int j = 0; j < dataTable.Columns.Count; j++)
                {
                    valueList.Add(dataTable.Columns[j].ColumnName, dataTable.Rows[i][j]);
                }

                // Only key columns missing from the row can be filled. That happens when the keys
                // came from the created table, such as the added ID column, and the column is
                // string-typed.
                foreach (DataColumn primaryKey in primaryKeys)
                {
                    if (!valueList.ContainsKey(primaryKey.ColumnName) && primaryKey.DataType == typeof(string))
                    {
                        // Each such key gets a new GUID string per row, so rows stay distinct.
                        valueList.Add(primaryKey.ColumnName, Guid.NewGuid().ToString());
                    }
                }
                // Wait blocks until the row is inserted, so rows go in strictly in order. An
                // insert failure surfaces as an AggregateException from Wait and stops the
                // remaining rows.
                Task.Run(async () =>
                {
                    await this.InsertRowAsync(tableSchema, dataTable.TableName, valueList, typeDic);
                }).Wait();
            }

            UpdateTableSchemaCache(dataTable.TableName, tableSchema);
        }

        #endregion

        #region 添加视图

        /// <summary>
        /// Builds and runs the CREATE VIEW statement for the resolved schema.
        /// </summary>
        public void CreateView(string tableSchema, string viewName, string sqlBody, bool isNeedCheckView = true)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string sql = new ViewSqlBuilder().GetCreateViewSql(tableSchema, viewName, sqlBody);

            ExecuteNoneQueryIgnoreOverflowException(sql);
        }

        /// <summary>
        /// Builds and runs the DROP VIEW statement for the resolved schema.
        /// </summary>
        public void DeleteView(string tableSchema, string viewName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string sql = new ViewSqlBuilder().GetDropViewSql(tableSchema, viewName);

            ExecuteNoneQueryIgnoreOverflowException(sql);
        }

        /// <summary>
        /// Checks the new body by creating a throwaway view first. If that fails, the exception
        /// propagates after cleanup, and the real view is never touched. Only then are the
        /// migration statements run, in order; if one fails, the statements before it stay applied.
        /// </summary>
        public void EditView(string tableSchema, string oldViewName, string newViewName, string newSqlBody, bool isNeedCheckView)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // Fixed name for the throwaway validation view; any existing view with this name in
            // the schema is dropped before and after the check.
            var tempViewName = "BB5D37EAD05143DA909EADF316BE82";

            try
            {
                // 如果存在这个临时视图则先删除
                if (this.IsViewExist(tableSchema, tempViewName))
                {
                    this.DeleteView(tableSchema, tempViewName);
                }
                this.CreateView(tableSchema, tempViewName, newSqlBody, isNeedCheckView);
            }
            finally
            {
                // Runs whether or not creation succeeded, so the throwaway view does not stay
                // behind.
                if (this.IsViewExist(tableSchema, tempViewName))
                {
                    this.DeleteView(tableSchema, tempViewName);
                }
            }

            var sqls = new ViewSqlBuilder().GetMigrateViewSql(tableSchema, oldViewName, newViewName, newSqlBody);

            foreach (var sql in sqls)
            {
                ExecuteNoneQueryIgnoreOverflowException(sql);
            }
        }

        /// <summary>
        /// Returns the stored view text from the first row. When no view matches, Rows[0] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string GetViewSelectSql(string tableSchema, string viewName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string sql = "SELECT TEXT FROM ALL_VIEWS WHERE VIEW_NAME = :p0 AND OWNER = :p1 ";
            var parameters = new List<DbParameter>();
            parameters.Add(new OleDbParameter(":p0", viewName));
            parameters.Add(new OleDbParameter(":p1", tableSchema));

            var result = this.FillData(sql, null, parameters);
            return result.Rows[0][0].ToString();
        }
        #endregion

        #region 列管理

        /// <summary>
        /// Only the name, DataType and MaxLength are copied into the column given to the SQL
        /// builder. Nullability, defaults and uniqueness of the passed column do not reach the ADD
        /// statement.
        /// </summary>
        public void AddColumn(string tableSchema, string tableName, DataColumn column)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string sql = new AlterTableColumnSqlBuilder().GetAddColumnSql(tableSchema, tableName,
                new DataColumn(column.ColumnName) { DataType = column.DataType, MaxLength = column.MaxLength });

            ExecuteNoneQueryIgnoreOverflowException(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// Renames the column and then refreshes the cached table schema.
        /// </summary>
        public void ChangeColumnName(string tableSchema, string tableName, string oldName, string newName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string sql = new AlterTableColumnSqlBuilder().GetRenameColumnSql(tableSchema, tableName, oldName, newName);

            ExecuteNoneQueryIgnoreOverflowException(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// The new column carries only the name and CLR type, so the builder works from those
        /// alone.
        /// </summary>
        public void ChangeColumnType(string tableSchema, string tableName, string columnName, Type type)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataColumn newColumnInfo = new DataColumn(columnName, type);
            string sql = new AlterTableColumnSqlBuilder().GetChangeColumnTypeSql(tableSchema, tableName, newColumnInfo);

            ExecuteNoneQueryIgnoreOverflowException(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// Loads the current column definition, so GetDataColumn throws FgcDbException if the
        /// column does not exist. Columns whose type does not support a length return quietly, with
        /// no SQL and no cache refresh.
        /// </summary>
        public void ChangeColumnLength(string tableSchema, string tableName, string columnName, string length)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataColumn dataColumn = this.GetDataColumn(tableSchema, tableName, columnName);

            if (!dataColumn.IsColumnSupportChangeLength())
            {
                return;
            }

            dataColumn.ChangeColumnNameLength(length);

            string sql = new AlterTableColumnSqlBuilder().GetChangeColumnTypeSql(tableSchema, tableName, dataColumn);

            ExecuteNoneQueryIgnoreOverflowException(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// Drops the column and then refreshes the cached table schema.
        /// </summary>
        public void DeleteColumn(string tableSchema, string tableName, string columnName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string sql = new AlterTableColumnSqlBuilder().GetDropColumnSql(tableSchema, tableName, columnName);

            ExecuteNoneQueryIgnoreOverflowException(sql);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// Delegates to AddColumn.
        /// </summary>
        public void InsertColumn(string tableSchema, string tableName, DataColumn dataColumn, int columnIndex)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            this.AddColumn(tableSchema, tableName, dataColumn);
        }

        /// <param name="tableSchema">数据架构名，为null时获取默认的</param>
        public object UpdateColumn(string tableSchema, string tableName, string columnName, ColumnUpdateType type, object newValue)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable definedTable = this.GetTableDefine(tableSchema, tableName);
            string sql = "";

            switch (type)
            {
                case ColumnUpdateType.DefaultValue:
                    sql = new AlterTableColumnSqlBuilder().GetAlterColumnDefaultSql(tableSchema, tableName, columnName, newValue);
                    break;
                case ColumnUpdateType.Unique:
                    {
                        if (newValue is bool isUnique)
                        {
                            var existUniques = this.GetUniqueColumns(tableSchema, tableName, columnName);
                            // Setting unique always issues an add, even if a unique constraint
                            // already exists. Clearing it drops every unique constraint found on
                            // the column, and their drop statements are joined by newlines into
                            // one command text.
                            if (isUnique)
                            {
                                sql = new AlterTableColumnSqlBuilder().GetAddColumnUniqueSql(tableSchema, tableName, columnName);
                            }
                            else if (existUniques.Any())
                            {
                                var allUniqueRemoveSqls = existUniques.Select(item =>
                                        TableSqlBuilder.GetDropConstraintSql(tableSchema, tableName, item.Constraint_Name))
                                    .ToList();
                                sql = string.Join(Environment.NewLine, allUniqueRemoveSqls);
                            }
                        }
                        break;
                    }

                case ColumnUpdateType.Require:
                    {
                        if (newValue is bool isRequire)
                        {
                            // isNull is true when the catalog shows NULLABLE "N", meaning the
                            // column is already required. For example, isRequire true with
                            // NULLABLE "N" gives true == true, so no SQL runs.
                            bool isNull = this.GetValidColumn(tableSchema, tableName).AsEnumerable().Any(row => columnName == row.Field<string>("COLUMN_NAME") && "N" == row.Field<string>("NULLABLE"));
                            if (isRequire != isNull) // 如果实际的库值和目标值相同，就不做后续处理了
                            {
                                sql = new AlterTableColumnSqlBuilder().GetAlterColumnRequireSql(tableSchema, tableName, columnName, isRequire);
                            }
                        }
                        break;
                    }
            }

            if (!string.IsNullOrEmpty(sql))
            {
                this.ExecuteNoneQueryIgnoreOverflowException(sql);
            }

            UpdateTableSchemaCache(tableName, tableSchema);
            return newValue;
        }

        /// <summary>
        /// Reads the full table definition and returns the named column. It throws FgcDbException
        /// when the column is not there.
        /// </summary>
        private DataColumn GetDataColumn(string tableSchema, string tableName, string columnName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable result = this.GetTableDefine(tableSchema, tableName);

            if (result.Columns.Contains(columnName))
            {
                return result.Columns[columnName];
            }

            throw new FgcDbException("Column is not exist");
        }

        /// <summary>
        /// Gives one entry per unique constraint row on the column. A column covered by two unique
        /// constraints therefore yields two entries, and both are dropped when unique is cleared.
        /// </summary>
        private List<UniqueColumn> GetUniqueColumns(string tableSchema, string tableName, string columnName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable uniqueResult = this.GetAllSpecificConstraint(TiberoWrapperConstraintType.Unique, tableSchema, tableName, columnName);

            List<UniqueColumn> uniqueInfo = new List<UniqueColumn>();
            foreach (DataRow dr in uniqueResult.Rows)
            {
                uniqueInfo.Add(new UniqueColumn() { Colums_Name = dr["COLUMN_NAME"].ToString(), Constraint_Name = dr["CONSTRAINT_NAME"].ToString() });
            }
            return uniqueInfo;
        }

        #endregion

        /// <summary>
        /// Every exception is logged with the SQL text and rethrown; none are ignored here. All DDL
        /// in this wrapper runs through this method, inside any open transaction.
        /// </summary>
        private void ExecuteNoneQueryIgnoreOverflowException(string sql)
        {
            try
            {
                using (var command = this.CreateCommand() as OleDbCommand)
                {
                    command.CommandText = sql;
                    command.ForguncyExecuteNonQuery(Logs);
                }
            }
            catch (System.Exception ex)
            {
                GrapeCity.Forguncy.Log.Logger.Exception(ex, sql, "ExecuteNonQueryCommand");
                throw;
            }
        }

        /// <summary>
        /// Returns one name per matching constraint-column row, using the unique-constraint filter.
        /// </summary>
        public List<string> GetUniqueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            return this.GetAllSpecificConstraintName(TiberoWrapperConstraintType.Unique, tableSchema, tableName, columnName);
        }

        /// <summary>
        /// Returns the primary key constraint name once for each column the key covers.
        /// </summary>
        public List<string> GetPrimaryKeyConstrainNameOnTable(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            return this.GetAllSpecificConstraintName(TiberoWrapperConstraintType.PrimaryKey, tableSchema, tableName, null);
        }

        /// <summary>
        /// Always null, not an empty list, so callers must check for null.
        /// </summary>
        public List<string> GetDefaultValueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
        {
            return null;
        }

        /// <summary>
        /// Returns one name per constraint-column row, so a constraint spanning several columns
        /// appears several times.
        /// </summary>
        public List<string> GetAllSpecificConstraintName(TiberoWrapperConstraintType constraintType, string tableSchema, string tableName, string columnName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            var result = new List<string>();
            var table = this.GetAllSpecificConstraint(constraintType, tableSchema, tableName, columnName);
            foreach (DataRow dr in table.Rows)
            {
                result.Add(dr["CONSTRAINT_NAME"].ToString());
            }
            return result;
        }

        /// <summary>
        /// Unlike GetValideColumnSql, this reads the DataTable's columns, not catalog rows, and has
        /// no "*" fallback. A null or column-less table gives an empty string.
        /// </summary>
        private string GetValideColumnSqlFromColumn(DataTable dt)
        {
            var builder = new StringBuilder();
            if (dt != null)
            {
                foreach (DataColumn row in dt.Columns)
                {
                    builder.Append(TiberoDButilities.Instance.GetObjectNameWithSeparator(row.ColumnName.ToString()));
                    builder.Append(",");
                }
            }
            return builder.ToString().TrimEnd(',');
        }

        #region 自动ID生成

        /// <summary>
        /// Comes from the shared database utilities.
        /// </summary>
        public string TableAliasKeyWord => GetDBUtilities().TableAliasKeyWord;
        /// <summary>
        /// Each assignment stores the context and then builds and initializes a fresh auto-ID
        /// generator for it.
        /// </summary>
        public IAutoIDGeneratorContext AutoIDGeneratorContext
        {
            get => AutoIDContext;
            set
            {
                AutoIDContext = value;
                new TiberoOledbAutoIDGenerator(AutoIDContext).InitAutoIDGenerator();
            }
        }

        #endregion

        #region 滚界数据

        /// <summary>
        /// Builds a SELECT with the column list from GetSelectColumnNamesString and, when
        /// queryInfos is given, a WHERE from GetWhereString that adds its parameters to parameters.
        /// A maxCount wraps the query in a ROWNUM subquery. For example, maxCount 10 keeps at most
        /// 10 rows, and 0 keeps none, which GetDataTable uses to read only the structure.
        /// </summary>
        protected override string GetSelectCommand(string tableName, string tableSchema, Dictionary<string, object> queryInfos, ICollection<DbParameter> parameters, int? maxCount = null, List<string> columns = null)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string tableNameString = this.GetTableNameString(tableName, tableSchema);
            string sql;
            var selectColumnNames = this.GetSelectColumnNamesString(tableName, tableSchema, columns);
            if (queryInfos != null)
            {
                string whereStr = this.GetWhereString(tableSchema, tableName, new List<Dictionary<string, object>>() { queryInfos }, parameters);
                sql = string.Format("SELECT {2} FROM {0} WHERE {1}", tableNameString, whereStr, selectColumnNames);
            }
            else
            {
                sql = string.Format("SELECT {1} FROM {0}", tableNameString, selectColumnNames);
            }

            if (maxCount != null)
            {
                return string.Format(@"SElECT * FROM ({0}) WHERE ROWNUM <= {1} ", sql, maxCount.Value.ToString());
            }
            return sql;
        }

        /// <summary>
        /// Explicit columns are quoted through GetObjectNameWithSeparator. Otherwise the valid
        /// column names are wrapped in double quotes directly. When neither gives a name, "*" is
        /// returned.
        /// </summary>
        protected override string GetSelectColumnNamesString(string tableName, string tableSchema, List<string> columns = null)
        {
            if (columns != null)
            {
                return string.Join(",", columns.Select(s => GetDBUtilities().GetObjectNameWithSeparator(s)));
            }
            var sql = string.Join(",", this.GetValidateColumnNames(tableName, tableSchema).Select(s => $"\"{s}\""));
            if (!string.IsNullOrEmpty(sql))
            {
                return sql;
            }
            return "*";
        }

        /// <summary>
        /// Evaluates the formula against at most one row of the source table. The aliases text is
        /// placed right after the table name.
        /// </summary>
        public string GetTestFormulaSql(string formulaFieldSQL, string sourceTableSchema, string sourceTableName, string aliases)
        {
            sourceTableSchema = EnsureTableSchema(sourceTableSchema);
            sourceTableName = this.GetTableNameString(sourceTableName, sourceTableSchema);
            return string.Format("select {0} from {1} {2} where rownum <= 1", formulaFieldSQL, sourceTableName, aliases);
        }

        // Oracle并没有查看视图是不是只读的方法，所以SqlClient这段代码不适用，需要重写
        public override DataTable GetDataTable(string tableName, string tableSchema, Dictionary<string, object> queryInfos, List<string> columns = null)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            using (DbCommand command = this.CreateCommand())
            {
                using (DbDataAdapter adapter = this.CreateAdapter(command))
                {
                    var parameters = CreateParameterCollection();
                    string selectString = this.GetSelectCommand(tableName, tableSchema, queryInfos, parameters, null, columns);
                    try
                    {
                        BuildCommand(command, selectString, parameters);
                        DataTable dataTable = new DataTable();
                        adapter.ForguncyFill(dataTable, Logs);


                        DataTable tableSchemaTable = this.GetDataTableSchema(tableName, tableSchema);
                        selectString = GetSelectCommand(tableName, tableSchema, queryInfos, parameters, 0);
                        BuildCommand(command, selectString, parameters);

                        FillingTableSchema(adapter, tableSchemaTable);
                        return AddDataTableSchema(dataTable, tableSchemaTable);
                    }
                    catch (Exception ex)
                    {
                        GrapeCity.Forguncy.Log.Logger.Exception(ex, selectString, "GetDataTable");
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Any fill error is logged as a warning and rethrown.
        /// </summary>
        protected override void FillingTableSchema(DbDataAdapter dataAdapter, DataTable dataTable)
        {
            try
            {
                dataAdapter.ForguncyFill(dataTable, Logs);
            }
            catch (Exception ex)
            {
                GrapeCity.Forguncy.Log.Logger.Exception(ex, null, Microsoft.Extensions.Logging.LogLevel.Warning);
                throw;
            }
        }

        /// <summary>
        /// OLE DB binds parameters by position, so a placeholder that appears twice needs two
        /// parameters. A space is appended so a placeholder at the very end still matches the
        /// pattern. When there are more placeholder occurrences than parameters, one parameter is
        /// built per occurrence in text order, copying the value and DbType from the parameter of
        /// the same name. For example, "a=:p0 or b=:p0" with one parameter gives two, both with
        /// :p0's value.
        /// </summary>
        protected override (string sqlString, IEnumerable<DbParameter> parameters) ConvertSqlStringAndParameters(string commandText, IEnumerable<DbParameter> parameters)
        {
            var matches = Regex.Matches(commandText + " ", @":p\d{1,}\s");
            if (matches.Count > parameters.Count())
            {
                var newParameters = new List<OleDbParameter>();
                foreach (Match item in matches)
                {
                    var param = parameters.FirstOrDefault(a => a.ParameterName == item.Value.Trim());
                    newParameters.Add(new OleDbParameter()
                    {
                        ParameterName = param != null ? param.ParameterName : null,
                        Value = param.Value,
                        DbType = param.DbType
                    });
                }

                parameters = newParameters.ToArray();
            }

            return (commandText, parameters);

        }

        //获取  数据类型
        protected override string GetSqlDataTypeSql(DbParameter tableNameParameter, DbParameter columnNameParameter, DbParameter tableSchemaParameter)
        {

            string ret;

            if (columnNameParameter == null)               
                ret = $"select DATA_TYPE,COLUMN_NAME from ALL_TAB_COLUMNS where TABLE_NAME = {tableNameParameter.ParameterName}";
            else
                ret = $"select DATA_TYPE from ALL_TAB_COLUMNS where COLUMN_NAME = {columnNameParameter.ParameterName} and TABLE_NAME = {tableNameParameter.ParameterName}";
            
            var schema = $" and OWNER = {tableSchemaParameter.ParameterName}";

            ret += schema;
            return ret;
        }

        /// <summary>
        /// Returns each column's name, type, DATA_LENGTH (as MAX_LENGTH) and scale. The owner
        /// filter and its second placeholder are added only when a schema is given, so callers bind
        /// one or two parameters to match.
        /// </summary>
        protected string GetTableDBInfoSql(string tableSchema)
        {
            var sql =
                $@"SELECT COLUMN_NAME , DATA_TYPE , DATA_LENGTH AS ""MAX_LENGTH"", DATA_SCALE FROM ALL_TAB_COLUMNS  WHERE TABLE_NAME ={ParameterNamePrefix}0";

            if (string.IsNullOrEmpty(tableSchema))
            {
                return sql;
            }

            return sql + $@" and OWNER = {ParameterNamePrefix}1 ";
        }

        /// <summary>
        /// Passes straight to the base implementation.
        /// </summary>
        public override bool CheckDataTableRowVersion(string tableName, string tableSchema, string rowVersionName)
        {
            return base.CheckDataTableRowVersion(tableName, tableSchema, rowVersionName);
        }

        /// <summary>
        /// Uses the same type filter and column_id order as GetValidColumn, so generated select
        /// lists and table definitions list the same columns in the same order.
        /// </summary>
        protected override string GetValidateColumnNamesSQL(string tableParameterName, string tableSchemaParameterName)
        {
            return
                $@"SELECT COLUMN_NAME FROM All_TAB_COLUMNS WHERE TABLE_NAME = {tableParameterName} AND OWNER = {tableSchemaParameterName} AND {DATATYPEFILTERCLAUSE} 
                ORDER BY COLUMN_ID";
        }

        /// <summary>
        /// Returns the row version column name cached for this table, schema, connection string and
        /// wrapper type.
        /// </summary>
        public override string GetTableRowVersionColumn(string tableName, string tableSchema, string rowVersionDataType = "timestamp")
        {
            return DataAccessUtilities.GetCachedUserRowVersionColumnName(tableName, tableSchema, ConnectionString, DatabaseWrapperType);
        }

        #endregion

        /// <summary>
        /// Does nothing for this database.
        /// </summary>
        public void CreateDatabase(string databaseName)
        {
        }

        /// <summary>
        /// Does nothing for this database.
        /// </summary>
        public void DropDatabase(string databaseName)
        {
        }

        /// <summary>
        /// Does nothing for this database.
        /// </summary>
        public void UseDatabase(string databaseName)
        {
        }

        /// <summary>
        /// Selects the columns of the full table definition and fills rows into that definition
        /// table. The result therefore carries the constraints, defaults and types that
        /// GetTableDefine added.
        /// </summary>
        public override DataTable GetAllData(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable tableSchemaTable = this.GetTableDefine(tableSchema, tableName);
            string sql = string.Format(@"select " + GetValideColumnSqlFromColumn(tableSchemaTable) + " from {0}", TiberoDButilities.Instance.GetWrapperFullName(tableName, tableSchema));
            return FillData(sql, tableSchemaTable);
        }

        /// <summary>
        /// Covers constraints of every type in the schema. The key is the constraint name followed
        /// directly by the column name, and the value is the table name. Dictionary.Add throws if
        /// two rows produce the same key.
        /// </summary>
        public Dictionary<string, string> GetAllConstraintNameAndTable(string tableSchema)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            var result = new Dictionary<string, string>();
            var table = this.GetAllSpecificConstraint(TiberoWrapperConstraintType.All, tableSchema, null, null);
            foreach (DataRow dr in table.Rows)
            {
                result.Add(dr["CONSTRAINT_NAME"].ToString() + dr["COLUMN_NAME"].ToString(), dr["TABLE_NAME"].ToString());
            }
            return result;
        }

        /// <summary>
        /// The command comes from CreateCommand, so it runs inside any open transaction. The
        /// statement is traced before it is executed.
        /// </summary>
        public override void TruncateTable(string tableName, string tableSchema)
        {
            using (var command = this.CreateCommand())
            {
                tableSchema = EnsureTableSchema(tableSchema);
                command.CommandText = string.Format("TRUNCATE TABLE {0}", GetTableNameString(tableName, tableSchema));
                GrapeCity.Forguncy.Log.Logger.Trace(command.CommandText);
                try
                {
                    // Failures to truncate are logged and passed on, and the table is left as it was.
                    command.ForguncyExecuteNonQuery(Logs);
                }
                catch (Exception ex)
                {
                    GrapeCity.Forguncy.Log.Logger.Exception(ex, command.CommandText, "TruncateTable");
                    throw;
                }
            }
        }

        /// <summary>
        /// Disposes the connection and then the transaction, nulling both. Any exception during
        /// disposal is swallowed. The disposing flag is not checked, so the finalizer takes the
        /// same path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                this._dbConnection?.Dispose();
                this._dbConnection = null;
                this._transaction?.Dispose();
                this._transaction = null;
            }
            catch { }
        }

        /// <summary>
        /// Runs Dispose(false) when the wrapper is collected without being disposed.
        /// </summary>
        ~TiberoOledbWrapper()
        {
            Dispose(false);
        }

    }
}
