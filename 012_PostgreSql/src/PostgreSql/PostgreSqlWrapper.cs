/*
 * Adapts a PostgreSQL database to the host's data-wrapper interfaces through one Npgsql connection
 * that the constructor opens. The wrapper covers schema discovery, row inserts, stored procedures,
 * transactions, and DDL for tables, columns, indexes and views. Metadata comes from pg_catalog and
 * information_schema queries run through FillData. GetTableDefine builds a DataTable schema in a
 * fixed order of steps: valid columns, an empty select, then required flags, keys, unique markers,
 * defaults and types, and identity settings. The connection and current transaction live in
 * fields, and CreateCommand attaches both to every command it makes. Most table and column edits
 * refresh the schema cache through UpdateTableSchemaCache after running their DDL.
 */
using Forguncy;
using Forguncy.Log.Abstractions;
using ForguncyCoreUtilities;
using ForguncyDataAccess;
using GrapeCity.Forguncy.Apis;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.DataBaseApi.Exceptions;
using GrapeCity.Forguncy.Log;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PostgreSql
{
    [Designer("PostgreSQLWrapperDesigner.PostgreSQLWrapperDesigner, PostgreSQLWrapperDesigner")]
    [Icon("pack://application:,,,/PostgreSql;component/Resources/Icon.png")]
    public class PostgreSqlWrapper : DataWrapperBase, IDataBaseWrapper, IDisposable, ISupportLog, ITableBasicEditable, ITableSchemaEditable, ITableExtensionMethod, IUTSupport, IAutoIDGeneratorDataBaseHelper
    {


        /// <summary>
        /// Set from the open connection in the constructor. GetStoreProcedureInfosSQLFromRoutines
        /// uses it as the SPECIFIC_CATALOG filter, so it stays null when the wrapper is built with
        /// an empty connection string.
        /// </summary>
        private string _databaseName;
        /// <summary>
        /// The single connection opened in the constructor and returned by GetConnection and
        /// CreateCommand. It is null when the constructor receives an empty connection string, so
        /// members that create commands need a wrapper built with a real string.
        /// </summary>
        private NpgsqlConnection _npgsqlConnection;
        /// <summary>
        /// The current transaction, or null when none is open. CreateCommand copies it onto each
        /// new command, so commands made between BeginTransaction and Commit or Rollback join it.
        /// InsertRowAsync reads it back from the command to decide whether to resync identity
        /// sequences at once.
        /// </summary>
        private NpgsqlTransaction _transaction;


      
        /// <summary>
        /// A WHERE fragment on information_schema UDT_NAME that excludes columns of the listed
        /// types. GetValidColumn and GetValidateColumnNamesSQL splice it into their queries, so
        /// such columns never reach the built schemas or the default select and insert column
        /// lists.
        /// </summary>
        public const string DATATYPEFILTERCLAUSE = @"UDT_NAME NOT IN ('_int4multirange','varbit','cidr','inet','gtsvector','tstzrange',
        'tsrange','aclitem','cid','txid_snapshot', 'regdictionary','regnamespace','regclass','regcollation','regoper','regoperator',
        'regproc','regoprocedure','regrole','regprocedure','oidvector','timetz','timestamptz')";
        #region GCDBWrapper

        protected override bool SettingParameterTypeWhenUpdate => true;

        /// <summary>
        /// Passes the connection string and a fixed Guid to the base class. A null or empty string
        /// returns early and leaves the connection, transaction and database name null; otherwise
        /// the connection opens immediately, so an unreachable server makes construction throw.
        /// </summary>
        public PostgreSqlWrapper(string connectionStr) : base(connectionStr, new Guid("cc38d1c8-62bd-4c51-bac1-f5fccb9e5606"))
        {
            if (string.IsNullOrEmpty(connectionStr))
            {
                return;
            }

            _npgsqlConnection = CreateConnection(connectionStr) as NpgsqlConnection;
            _npgsqlConnection.Open();
            _databaseName = _npgsqlConnection.Database;
        }

        public override DbConnection CreateConnection(string connectionStr)
        {
            // Trims any trailing semicolons and appends exactly one. For example,
            // "Host=h;Database=d;;" and "Host=h;Database=d" both become "Host=h;Database=d;".
            return new NpgsqlConnection(connectionStr.TrimEnd(';') + ";");
        }

        /// <summary>
        /// Casts the int to NpgsqlDbType, so callers pass NpgsqlDbType values. Numeric and Money
        /// both map to decimal, Bit maps to bool, Time to TimeSpan, and Date and Timestamp to
        /// DateTime. Char, Text, Varchar, Name, InternalChar and Varbit map to string, and any
        /// other code falls through to the base mapping.
        /// </summary>
        protected override Type GetDotNetTypeByParamType(int paramType)
        {
            switch ((NpgsqlDbType)paramType)
            {
                case NpgsqlDbType.Bigint:
                    return typeof(long);
                case NpgsqlDbType.Double:
                    return typeof(double);
                case NpgsqlDbType.Integer:
                    return typeof(int);
                case NpgsqlDbType.Numeric:
                    return typeof(decimal);
                case NpgsqlDbType.Real:
                    return typeof(float);
                case NpgsqlDbType.Smallint:
                    return typeof(short);
                case NpgsqlDbType.Money:
                    return typeof(decimal);
                case NpgsqlDbType.Boolean:
                    return typeof(bool);
                case NpgsqlDbType.Char:
                    return typeof(string);
                case NpgsqlDbType.Text:
                    return typeof(string);
                case NpgsqlDbType.Varchar:
                    return typeof(string);
                case NpgsqlDbType.Name:
                    return typeof(string);
                case NpgsqlDbType.InternalChar:
                    return typeof(string);
                case NpgsqlDbType.Date:
                    return typeof(DateTime);
                case NpgsqlDbType.Time:
                    return typeof(TimeSpan);
                case NpgsqlDbType.Timestamp:
                    return typeof(DateTime);
                case NpgsqlDbType.Bit:
                    return typeof(bool);
                case NpgsqlDbType.Varbit:
                    return typeof(string);
            }
            return base.GetDotNetTypeByParamType(paramType);
        }

        public int DefaultMaxColumnLength => 500;

        /// <summary>
        /// Builds a new dictionary on every get, starting from a copy of BaseCommonlyStatements. It
        /// then sets PostgreSQL templates for JOIN, CREATE TABLE and CREATE INDEX, replacing base
        /// entries of the same key, and removes SHOW INDEXES. Callers can therefore edit the result
        /// without changing what later reads return.
        /// </summary>
        public IDictionary<string, string> CommonlyUsedStatements
        {
            get
            {
                Dictionary<string, string> postgreSqlStatements = new Dictionary<string, string>(BaseCommonlyStatements)
                {
                    ["JOIN"] = @"SELECT table1.column1, table2.column2 ... 
FROM table_name1 table1 [INNER|LEFT OUTER|RIGHT OUTER|CROSS] JOIN table_name2 table2 
ON table1.column1=table2.column2...",

                    ["CREATE TABLE"] =
    @"CREATE TABLE table_name (
  column1 datatype,
  column2 datatype,
  column3 datatype,
  ...
  PRIMARY KEY(primary_cloumn)
)",

                    ["CREATE INDEX"] = @"CREATE INDEX index_name ON table_name (column_name)",
                };
                postgreSqlStatements.Remove("SHOW INDEXES");
                return postgreSqlStatements;
            }
        }

        public IFormulaSqlTranslator GetTranslator()
        {
            new global::PostgreSqlWrapper.NpgsqlTranslator(SqlTranslatorContext);
            return SqlTranslatorContext as IFormulaSqlTranslator;
        }

        /// <summary>
        /// Returns a new empty list; no schema names are read from the database here.
        /// </summary>
        public List<string> EnumerateDataSchemas()
        {
            return new List<string>();
        }

        public DbConnectionStringBuilder CreateConnectionStringBuilder(string connectionStr)
        {
            return new NpgsqlConnectionStringBuilder(connectionStr);
        }
        
        /// <summary>
        /// Passes an empty string to EnsureTableSchema, so the result is always "public".
        /// </summary>
        public string GetDefaultTableSchema()
        {
            return EnsureTableSchema("");
        }

        /// <summary>
        /// Every command made here is bound to the shared connection and to the current
        /// transaction, which is null outside one. AllResultTypesAreUnknown false lets Npgsql
        /// return typed values; InsertRowAsync switches it to true on its own command.
        /// </summary>
        public override DbCommand CreateCommand()
        {
            NpgsqlCommand cmd = _npgsqlConnection.CreateCommand();
            cmd.Transaction = _transaction;
            cmd.AllResultTypesAreUnknown = false;
            return cmd;
        }

        #endregion

        #region TableWrapper

        public override DbConnection GetConnection()
        {
            return _npgsqlConnection;
        }

        /// <summary>
        /// Lists foreign keys in four nested steps. First, pg_constraint rows with contype 'f' give
        /// the constraint name, the referencing and referenced tables, and their schemas. Next,
        /// key_column_usage adds the referencing column, and referential_constraints adds the
        /// update and delete rules plus the unique constraint the key points to. Finally,
        /// key_column_usage matched on that unique constraint and the PK table adds the referenced
        /// column. A two-column key yields every pairing of its columns, which
        /// ConvertToDbRelationInfo receives as separate rows.
        /// </summary>
        public override List<FgcRelationInfo> GetRelationTable()
        {
            string sql = @"SELECT DISTINCT
	                main3.*,pkcons.COLUMN_NAME AS ""PKColumn"" 
                FROM
	                (
	                SELECT DISTINCT
		                main2.* ,
		                refcons.UPDATE_RULE AS ""UPDATE_RULE"",
		                refcons.DELETE_RULE AS ""DELETE_RULE"",
		                refcons.unique_constraint_schema,
		                refcons.unique_constraint_name 
	                FROM
		                (
		                SELECT DISTINCT
			                main.* ,
			                fkcons.CONSTRAINT_SCHEMA AS ""FK_NAME_SCHEMA"",
			                fkcons.COLUMN_NAME AS ""FKColumn"" 
		                FROM
			                (
			                SELECT DISTINCT
				                ca.conname AS ""ConstraintName"",
				                pkt.relname AS ""PKTable"",
				                fkt.relname AS ""FKTable"",
				                fknsp.nspname AS ""FK_TABLE_SCHEMA"",
				                pknsp.nspname AS ""PK_TABLE_SCHEMA"" 
			                FROM
				                pg_constraint ca
				                INNER JOIN pg_class pkt ON pkt.OID = ca.confrelid
				                INNER JOIN pg_class fkt ON fkt.OID = ca.conrelid
				                INNER JOIN pg_namespace fknsp ON fknsp.OID = ca.connamespace
				                INNER JOIN pg_namespace pknsp ON pknsp.OID = pkt.relnamespace 
			                WHERE
				                ca.contype = 'f' 
			                ) AS main --query FK columname
			                LEFT JOIN information_schema.key_column_usage fkcons ON fkcons.CONSTRAINT_SCHEMA = main.""FK_TABLE_SCHEMA"" 
			                AND fkcons.CONSTRAINT_NAME = main.""ConstraintName"" --query PK columname
			
		                ) AS main2
		                LEFT JOIN information_schema.REFERENTIAL_CONSTRAINTS AS refcons ON refcons.CONSTRAINT_SCHEMA = main2.""FK_TABLE_SCHEMA"" 
		                AND refcons.CONSTRAINT_NAME = main2.""ConstraintName"" 
	                ) AS main3
	                LEFT JOIN information_schema.key_column_usage pkcons ON pkcons.CONSTRAINT_SCHEMA = main3.unique_constraint_schema 
	                AND pkcons.CONSTRAINT_NAME = main3.unique_constraint_name 
	                AND pkcons.TABLE_NAME = main3.""PKTable""";
            return ConvertToDbRelationInfo(FillData(sql));
        }

        public override DbDataAdapter CreateAdapter(DbCommand cmd)
        {
            return new NpgsqlDataAdapter(cmd as NpgsqlCommand);
        }

        /// <summary>
        /// A null or empty schema becomes "public"; any other value is returned unchanged, with no
        /// check that the schema exists.
        /// </summary>
        public override string EnsureTableSchema(string tableSchema)
        {
            if (!string.IsNullOrEmpty(tableSchema))
                return tableSchema;
            return "public";
        }

        /// <summary>
        /// Maps pg_tables rows from GetAllTables to DBTableInfo. Unlike IsTableExist, it passes the
        /// schema through without EnsureTableSchema, so an empty schema lists tables from every
        /// non-system schema rather than only "public".
        /// </summary>
        public List<DBTableInfo> GetDBAllTableInfo(string tableSchema = "", string tableName = "")
        {
            List<DBTableInfo> result = new List<DBTableInfo>();
            DataTable dt = GetAllTables(tableSchema, tableName);
            foreach (DataRow row in dt.Rows)
            {
                result.Add(new DBTableInfo()
                {
                    Name = row["tablename"] as string,
                    DBType = DatabaseWrapperType,
                    Schema = row["schemaname"] as string
                });
            }

            return result;
        }

        /// <summary>
        /// Works like GetDBAllTableInfo over pg_views. The view definition text becomes
        /// CreateViewSql, and IsUpdatable is set to true for every view without reading any
        /// updatability metadata.
        /// </summary>
        public List<DBViewInfo> GetDBAllViewInfo(string tableSchema = "", string viewName = "")
        {
            List<DBViewInfo> result = new List<DBViewInfo>();
            DataTable dt = GetAllViews(tableSchema, viewName);
            foreach (DataRow row in dt.Rows)
            {
                result.Add(new DBViewInfo()
                {
                    Name = row["viewname"] as string,
                    DBType = DatabaseWrapperType,
                    Schema = row["schemaname"] as string,
                    CreateViewSql = row["definition"] as string,
                    IsUpdatable = true
                });
            }

            return result;
        }

        /// <summary>
        /// The order of steps matters. GetValidColumn supplies both the column list for the empty
        /// select and the NULLABLE flags used by AddRequired. TableName must be set before
        /// AddPrimaryKey, AddUnique and AddDefaultValueAndColumnType, because they read
        /// schema.TableName to build their queries. AddAutoIncrement receives the name and the
        /// normalized schema explicitly.
        /// </summary>
        public override DataTable GetTableDefine(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable validColumn = GetValidColumn(tableSchema, tableName);
            DataTable schema = GetTableBaseSchema(tableSchema, tableName, validColumn);
            schema.TableName = tableName;
            AddRequired(schema, validColumn);
            AddPrimaryKey(schema, tableSchema);
            AddUnique(tableSchema, schema);
            AddDefaultValueAndColumnType(schema, tableSchema);
            AddAutoIncrement(schema, tableName, tableSchema);
            return schema;
        }

        public override bool IsTableExist(string tableSchema, string tableName)
        {
            // Normalizes an empty schema to "public" first, so only that schema is checked. The
            // result is true when pg_tables has at least one matching row.
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable dt = GetAllTables(tableSchema, tableName);
            return dt != null && dt.Rows.Count > 0;
        }

        public bool IsViewExist(string tableSchema, string viewName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            DataTable dt = GetAllViews(tableSchema, viewName);

            return dt != null && dt.Rows.Count > 0;
        }

        public override string GetTableRowVersionColumn(string tableName, string tableSchema, string rowVersionDataType = "timestamp")
        {
            // Ignores rowVersionDataType and returns a cached column name keyed by table, schema,
            // connection string and wrapper type.
            return DataAccessUtilities.GetCachedUserRowVersionColumnName(tableName, tableSchema, this.ConnectionString, DatabaseWrapperType);
        }
        private DataTable GetAllTables(string tableSchema = "", string tableName = "")
        {
            string condition = "";
            List<DbParameter> paras = new List<DbParameter>();
            if (!string.IsNullOrEmpty(tableName))
            {
                condition = " and tablename=@p1 ";
                paras.Add(new NpgsqlParameter("@p1", tableName));
            }
            string commandText = $@"select * from  pg_tables where schemaname not in ('pg_catalog', 'information_schema') {condition} order by  schemaname,tablename asc";
            if (!string.IsNullOrEmpty(tableSchema))
            {
                commandText = $@"select * from  pg_tables where schemaname =@p2 " + condition + @" order by  schemaname,tablename asc";
                paras.Add(new NpgsqlParameter("@p2", tableSchema));
            }
            return FillData(commandText, null, paras);
        }

        /// <summary>
        /// Chooses an Npgsql type from the column's database type name. After _dataTypeFilterRegex
        /// removes its matches, a name that parses case-insensitively as an NpgsqlDbType member
        /// sets that type; for example, "integer" becomes Integer and "text" becomes Text. "bpchar"
        /// is not such a member and maps to Char. "bool" maps to Boolean and converts the value
        /// with Convert.ToBoolean, unless the value is DBNull. A null or unmatched name leaves
        /// Npgsql to infer the type from the value.
        /// </summary>
        public override DbParameter CreateDBDbParameter(string name, object value, ColumnInfo columnInfo)
        {
            NpgsqlParameter parameter = new NpgsqlParameter(name, value);
            var dataType = columnInfo.DataType;
            if (dataType != null)
            {
                dataType = _dataTypeFilterRegex.Replace(dataType, string.Empty);
            }
            if (Enum.TryParse(dataType, true, out NpgsqlDbType dbType))
            {
                parameter.NpgsqlDbType = dbType;
            }
            else if (dataType == "bpchar")
            {
                parameter.NpgsqlDbType = NpgsqlDbType.Char;
            }
            else if (dataType == "bool" && value != DBNull.Value)
            {
                parameter.NpgsqlDbType = NpgsqlDbType.Boolean;
                parameter.NpgsqlValue = Convert.ToBoolean(value);
            }
            return parameter;
        }

        /// <summary>
        /// 检测 获取所有有效的列
        /// </summary>
        private DataTable GetValidColumn(string tableSchema, string tableName)
        {
            // Reads each column's name, udt type, maximum length and nullability in ordinal order,
            // skipping the types in DATATYPEFILTERCLAUSE. Table and schema are bound as @p0 and
            // @p1. The result drives both the select list in GetTableBaseSchema and the required
            // flags in AddRequired.
            string commandText = string.Format(
                "SELECT COLUMN_NAME,UDT_NAME AS DATA_TYPE, CHARACTER_MAXIMUM_LENGTH,IS_NULLABLE AS NULLABLE FROM INFORMATION_SCHEMA.COLUMNS WHERE {0} AND TABLE_NAME = @p0 AND TABLE_SCHEMA = @p1 ORDER BY ORDINAL_POSITION", DATATYPEFILTERCLAUSE);
            List<DbParameter> ps = new List<DbParameter>();
            ps.Add(new NpgsqlParameter("@p0", tableName));
            ps.Add(new NpgsqlParameter("@p1", tableSchema));
            return FillData(commandText, null, ps);
        }

        /// <summary>
        /// 获取表基础列信息（名称&长度）
        /// </summary>
        private DataTable GetTableBaseSchema(string tableSchema, string tableName, DataTable supportColumn)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // Selects only the valid columns with LIMIT 0, so the adapter fills in column names
            // and CLR types without fetching any rows. When no valid columns were found,
            // GetValidColumnSql falls back to "*". For columns id and name, the statement is
            // select id,name from the wrapped table name LIMIT 0, with each name quoted by
            // GetObjectNameWithSeparator.
            string commandText = $"select {GetValidColumnSql(supportColumn)} from {GetDBUtilities().GetWrapperFullName(tableName, tableSchema)} LIMIT 0";
            try
            {
                using (NpgsqlCommand cmd = CreateCommand() as NpgsqlCommand)
                {
                    cmd.CommandText = commandText;
                    DataTable dt = new DataTable();
                    using (DbDataAdapter adapt = CreateAdapter(cmd))
                    {
                        adapt.ForguncyFill(dt, Logs);
                        return dt;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the SQL that failed and rethrows, so callers still receive the original
                // exception.
                Logger.Exception(ex, commandText);
                throw;
            }
            
        }
        /// <summary>
        /// Appends each quoted COLUMN_NAME followed by a comma, then trims the trailing comma; rows
        /// a and b give "a,b," and then "a,b". A null or empty table, or one without a COLUMN_NAME
        /// column, gives "*".
        /// </summary>
        private string GetValidColumnSql(DataTable dt)
        {
            StringBuilder strSql = new StringBuilder();
            if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("COLUMN_NAME"))
            {
                foreach (DataRow dataRow in dt.Rows)
                {
                    strSql.Append(GetDBUtilities().GetObjectNameWithSeparator(dataRow["COLUMN_NAME"].ToString()));
                    strSql.Append(",");
                }
            }
            else
            {
                strSql.Append("*");
            }
            return strSql.ToString().TrimEnd(',');
        }

        /// <summary>
        /// Clears AllowDBNull only when a row with the exact same name reports NULLABLE "NO".
        /// Columns without a matching row keep whatever the adapter set.
        /// </summary>
        private void AddRequired(DataTable schema, DataTable supportColumn)
        {
            foreach (DataColumn column in schema.Columns)
            {
                if (supportColumn.AsEnumerable().Any(row => column.ColumnName == row.Field<string>("COLUMN_NAME") && "NO" == row.Field<string>("NULLABLE")))
                {
                    column.AllowDBNull = false;
                }
            }
        }
        /// <summary>
        /// Collects schema columns whose names match primary-key constraint columns, ignoring case.
        /// It then appends any columns already in schema.PrimaryKey that were not matched, so a key
        /// set by the adapter is kept and extended rather than dropped. The key follows schema
        /// column order, not constraint order; for a table (code, id) keyed on (id, code), the key
        /// is [code, id].
        /// </summary>
        private void AddPrimaryKey(DataTable schema, string tableSchema)
        {

            DataTable dt = GetAllSpecificConstraint(PostgreSQLWrapperConstraintType.PrimaryKey, tableSchema, schema.TableName, null);

            List<DataColumn> newCols = new List<DataColumn>();
            List<string> keys = dt.AsEnumerable().Select(a => a.Field<string>("COLUMN_NAME")).ToList();

            foreach (DataColumn column in schema.Columns)
            {
                if (keys.Any(a => column.ColumnName.ToUpper() == a.ToUpper()))
                {
                    newCols.Add(column);
                }
            }

            foreach (DataColumn column in schema.PrimaryKey)
            {
                if (!newCols.Any(a => a.ColumnName == column.ColumnName))
                {
                    newCols.Add(column);
                }
            }

            schema.PrimaryKey = newCols.ToArray();
        }


        /// <summary>
        /// Flags a column with ForguncyUnique when any unique constraint lists it, compared
        /// case-insensitively, or when the adapter already marked it Unique. A column in a
        /// multi-column unique constraint is flagged the same way as a single-column one.
        /// </summary>
        private void AddUnique(string tableSchema, DataTable schema)
        {
            DataTable dt = GetAllSpecificConstraint(PostgreSQLWrapperConstraintType.Unique, tableSchema, schema.TableName, null);
            foreach (DataColumn column in schema.Columns)
            {
                if (dt.AsEnumerable().Any(row => row.Field<string>("COLUMN_NAME")?.ToLower() == column.ColumnName.ToLower()))
                {
                    column.ExtendedProperties[DataAccessUtilities.BuildInPropertyKey.ForguncyUnique] = "true";
                }
                else if (column.Unique) //SQL Server建库工具在新建表时，如果选择一个字段为Unique=True，那么会创建一个名为"DEFAULT"的Unique Constraint，但是由于创建新表始终会使用新的GUID-串作为表名，所以始终不会和这里的"DEFAULT"冲突，因此需要在这里做特判
                {
                    column.ExtendedProperties[DataAccessUtilities.BuildInPropertyKey.ForguncyUnique] = "true";
                }
            }
        }

        /// <summary>
        /// Joins key_column_usage to pg_constraint, pg_namespace and pg_class on schema, table and
        /// constraint name. It then appends optional filters for constraint type, table, column and
        /// schema, each with its own parameter number. The "where 1=1" lets any subset of the AND
        /// filters follow. EnsureTableSchema never returns an empty string, so the schema filter is
        /// always present and defaults to "public". An unmapped constraint type yields null, which
        /// drops the contype filter and returns rows for every constraint kind.
        /// </summary>
        private DataTable GetAllSpecificConstraint(PostgreSQLWrapperConstraintType constraintType, string tableSchema, string tableName, string columnName)
        {
            string contype = GetConstraintTypeString(constraintType);
            string tableNameFilter = "";
            string columnNameFilter = "";
            string docTableFilter = "";
            string schemaNameFilter = "";
            string currentTableSchema = EnsureTableSchema(tableSchema);
            List<DbParameter> paras = new List<DbParameter>();
            if (!string.IsNullOrEmpty(contype))
            {
                docTableFilter = " WHERE c.contype = @p0 ";
                paras.Add(new NpgsqlParameter("@p0", contype));
            }
            if (!string.IsNullOrEmpty(tableName))
            {
                tableNameFilter = " and usg.table_name = @p1 ";
                paras.Add(new NpgsqlParameter("@p1", tableName));
            }
            if (!string.IsNullOrEmpty(columnName))
            {
                columnNameFilter = " and usg.column_name = @p2 ";
                paras.Add(new NpgsqlParameter("@p2", columnName));
            }
            if (!string.IsNullOrEmpty(currentTableSchema))
            {
                schemaNameFilter = " and usg.table_schema = @p3 ";
                paras.Add(new NpgsqlParameter("@p3", currentTableSchema));
            }
            string commandText = string.Format(
            @"select usg.COLUMN_NAME,usg.CONSTRAINT_NAME from INFORMATION_SCHEMA.KEY_COLUMN_USAGE usg 
                    INNER JOIN
                    (select nsp.nspname, cl.relname , c.conname from pg_constraint c
                    INNER JOIN pg_namespace nsp on c.connamespace = nsp.oid
                    INNER JOIN pg_class cl ON c.conrelid = cl.oid
					{0}
                    ) mm ON mm.nspname = usg.table_schema and mm.relname = usg.table_name and mm.conname = usg.constraint_name
                    where 1=1 {1} {2} {3};",
                    docTableFilter,
                    tableNameFilter,
                    columnNameFilter,
                    schemaNameFilter);

            return FillData(commandText, null, paras);
        }

        /// <summary>
        /// Maps to the single-letter pg_constraint.contype codes: p for primary key, u for unique,
        /// f for foreign key. Other values yield null.
        /// </summary>
        private string GetConstraintTypeString(PostgreSQLWrapperConstraintType type)
        {
            switch (type)
            {
                case PostgreSQLWrapperConstraintType.PrimaryKey: return "p";
                case PostgreSQLWrapperConstraintType.Unique: return "u";
                case PostgreSQLWrapperConstraintType.ForeignKey: return "f";
                default: return null;
            }
        }

        /// <summary>
        /// One information_schema query fetches the default, udt type and maximum length for every
        /// column of the table. Each schema column is matched by exact name, and columns without a
        /// row are left untouched. CHARACTER_LENGTH is selected as an empty-string placeholder so
        /// that AddColumnType can fill it in on the row.
        /// </summary>
        private void AddDefaultValueAndColumnType(DataTable schema, string tableSchema)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            List<DbParameter> paras = new List<DbParameter>();
            string commandText = $@"Select COLUMN_NAME,COLUMN_DEFAULT AS DATA_DEFAULT,UDT_NAME AS DATA_TYPE,'' AS CHARACTER_LENGTH,
					CHARACTER_MAXIMUM_LENGTH AS CHAR_LENGTH from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = @p0 AND TABLE_SCHEMA =@p1";

            paras.Add(new NpgsqlParameter("@p0", schema.TableName));
            paras.Add(new NpgsqlParameter("@p1", tableSchema));

            DataTable dt = FillData(commandText, null, paras);
            foreach (DataColumn column in schema.Columns)
            {
                DataRow dr = dt.AsEnumerable().FirstOrDefault(r => r.Field<string>("COLUMN_NAME") == column.ColumnName);
                if (dr != null)
                {
                    AddDefaultValue(column, dr["DATA_DEFAULT"]);
                    AddColumnType(column, dr);
                }

            }

        }

        /// <summary>
        /// Stores the raw database default under LinkedDBColumnDefaultValue before any conversion,
        /// so the original text is kept even when conversion fails. String defaults are turned into
        /// display form by NpgsqlDButilities. For decimal columns a leading '$' is trimmed, so a
        /// value such as "$12.50" becomes "12.50" before SuperConverter converts it to the column
        /// type. Conversion errors are logged and swallowed, which leaves DefaultValue unchanged.
        /// </summary>
        private void AddDefaultValue(DataColumn column, object defaultValue)
        {
            try
            {
                column.ExtendedProperties[DataAccessUtilities.BuildInPropertyKey.LinkedDBColumnDefaultValue] = defaultValue;
                if (defaultValue is string defaultValueStr)
                {
                    defaultValue = NpgsqlDButilities.Instance.GetDefaultValueShowStr(defaultValueStr);
                }
                if (column.DataType == typeof(decimal) && defaultValue != null)
                {
                    defaultValue = defaultValue.ToString().TrimStart('$');
                }
                column.DefaultValue = ForguncyCoreUtilities.SuperConverter.Convert(defaultValue, column.DataType);
            }
            catch (Exception e)
            {
                GrapeCity.Forguncy.Log.Logger.Exception(e, defaultValue?.ToString());
            }
        }

        /// <summary>
        /// When DATA_TYPE is present, copies CHAR_LENGTH into the CHARACTER_LENGTH placeholder;
        /// otherwise the placeholder stays the empty string. SetColumnDBType then reads type and
        /// length from that row.
        /// </summary>
        private void AddColumnType(DataColumn column, DataRow dr)
        {
            object dataType = dr["DATA_TYPE"];
            if (dataType != null && dataType != DBNull.Value)
            {
                dr["CHARACTER_LENGTH"] = dr["CHAR_LENGTH"];
            }
            column.SetColumnDBType(dr);
        }

        /// <summary>
        /// Marks only columns that information_schema reports as identity columns (is_identity
        /// YES). Columns backed by a serial default report NO and are not marked here.
        /// information_schema returns identity_start and identity_increment as text, so "1" and "1"
        /// parse to seed 1 and step 1. The schema is used as given; GetTableDefine passes an
        /// already normalized one.
        /// </summary>
        private void AddAutoIncrement(DataTable table, string tableName, string tableSchema)
        {
            using (NpgsqlCommand cmd = CreateCommand() as NpgsqlCommand)
            {
                string selectIdentity = @"SELECT is_identity,identity_start, identity_increment,column_name FROM INFORMATION_SCHEMA.COLUMNS 
                        where table_name =@p0 and table_schema =@p1 and is_identity ='YES'";
                List<DbParameter> paras = new List<DbParameter>();
                paras.Add(new NpgsqlParameter("@p0", tableName));
                paras.Add(new NpgsqlParameter("@p1", tableSchema));
                DataTable identityDt = FillData(selectIdentity, null, paras);
                if (identityDt != null)
                {
                    for (int i = 0; i < identityDt.Rows.Count; i++)
                    {
                        long seed = long.Parse(identityDt.Rows[i]["identity_start"].ToString());
                        long step = long.Parse(identityDt.Rows[i]["identity_increment"].ToString());
                        string columnName = identityDt.Rows[i]["column_name"].ToString();
                        DataColumn column = table.Columns.OfType<DataColumn>().FirstOrDefault(c => c.ColumnName == columnName);
                        if (column != null)
                        {
                            column.AutoIncrement = true;
                            column.AutoIncrementSeed = seed;
                            column.AutoIncrementStep = step;
                        }
                    }
                }
            }
        }

        private DataTable GetAllViews(string tableSchema = "", string viewName = "")
        {
            string condition = "";
            List<DbParameter> paras = new List<DbParameter>();
            if (!string.IsNullOrEmpty(viewName))
            {
                condition = " and viewname =@p0 ";
                paras.Add(new NpgsqlParameter("@p0", viewName));
            }
            string commandText = $@"select * from  pg_views where schemaname not in ('pg_catalog', 'information_schema') {condition} order by schemaname,viewname asc";
            if (!string.IsNullOrEmpty(tableSchema))
            {
                commandText = $@"select * from pg_views where schemaname =@p1 " + condition + @" order by schemaname,viewname asc";
                paras.Add(new NpgsqlParameter("@p1", tableSchema));
            }

            return FillData(commandText, null, paras);
        }

        public override async Task DeleteRowAsync(string tableSchema, string tableName, List<Dictionary<string, object>> query)
        {
            await base.DeleteRowAsync(tableSchema, tableName, query);
        }

        /// <summary>
        /// Strips the row-version column, builds the INSERT text and parameters with
        /// InsertValuesSqlBuilder, and runs the statement as a scalar. The result becomes
        /// LastInsertId, and the dictionary becomes LastInsertValues.
        /// </summary>
        public override async Task InsertRowAsync(string tableSchema, string tableName, Dictionary<string, object> rowValue, Dictionary<string,string> typeDic)
        {
            using (NpgsqlCommand command = CreateCommand() as NpgsqlCommand)
            {
                try
                {
                    // Modifies the caller's dictionary in place, so the row-version column is also
                    // absent from LastInsertValues.
                    this.RemoveRowVersionColumn(rowValue);
                    InsertValuesSqlBuilder insertValuesSqlBuilder = new InsertValuesSqlBuilder(tableSchema, tableName, rowValue, new CreateValuesSqlBuilder(rowValue));
                    command.CommandText = insertValuesSqlBuilder.GetInsertValuesSqlBuilder();
                    // With this setting Npgsql returns result values as text, which is why the
                    // scalar is read back through ToString and long.TryParse below.
                    command.AllResultTypesAreUnknown = true;
                    insertValuesSqlBuilder.GetInsertValuesParameters(command.Parameters,typeDic);

                    // A null or non-numeric scalar makes TryParse fail, which leaves LastInsertId
                    // at 0.
                    long.TryParse((await command.ForguncyExecuteScalarAsync(Logs))?.ToString(), out long i);
                    LastInsertId = i;
                    LastInsertValues = rowValue;
                    // Outside a transaction, the identity sequence is resynced right after this
                    // single insert, using only this row's keys. Inside one (the InsertRowsAsync
                    // path), that is skipped and the caller resyncs once after all rows.
                    if (command.Transaction == null)
                        SwitchIdentityInsertSetting(false, tableSchema, tableName, rowValue.Keys.ToList());
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex, command.CommandText);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs every row inside one transaction on the shared connection. Each Task.Run is awaited
        /// before the next row starts, so inserts stay sequential. Passing isIdentityInsertOn true
        /// to SwitchIdentityInsertSetting does nothing, because opening is a no-op there. Success
        /// commits and returns null; any exception, including one from the resync, is logged as a
        /// warning, rolled back, and its message returned instead of thrown.
        /// </summary>
        protected override async Task<string> InsertRowsAsync(string tableSchema, string tableName, List<Dictionary<string, object>> rowValues, Dictionary<string, string> typeDic, bool isSwitchIdentitySetting = false, bool isIdentityInsertOn = true)
        {
            BeginTransaction();
            try
            {
                if (isSwitchIdentitySetting)
                    SwitchIdentityInsertSetting(isIdentityInsertOn, tableSchema, tableName);
                try
                {
                    foreach (Dictionary<string, object> item in rowValues)
                    {
                        await System.Threading.Tasks.Task.Run(async () =>
                        {
                            await InsertRowAsync(tableSchema, tableName, item, typeDic);
                        });
                    }
                }
                finally
                {
                    if(isSwitchIdentitySetting)
                    {
                        // Uses the union of keys across all rows, so the resync runs if any row
                        // supplied the identity column. Because it sits in a finally block, it
                        // also runs when an insert failed, before the rollback.
                        var colNames = rowValues.SelectMany(a => a.Keys.ToList()).Distinct().ToList();
                        SwitchIdentityInsertSetting(false, tableSchema, tableName, colNames);

                    }
                }
                CommitTransaction();
                return null;
            }
            catch (Exception ex)
            {
                Logger.Exception(ex, logLevel: Microsoft.Extensions.Logging.LogLevel.Warning);
                RollbackTransaction();
                return ex.Message;
            }
        }

        public override async Task<int> UpdateRowAsync(DataTable dataTable, Dictionary<string, object> newValues, List<Dictionary<string, object>> queryInfo, string tableSchema = null)
        {
            return await base.UpdateRowAsync(dataTable, newValues, queryInfo, tableSchema);
        }

        /// <summary>
        /// Opening is a no-op. Closing resynchronizes the identity sequence with the data: it finds
        /// the table's identity column, using only the first row if there are several. If
        /// columnNames is given and does not contain that column (case-insensitive), the method
        /// returns. Otherwise it reads the sequence through pg_get_serial_sequence along with the
        /// column's current maximum, and restarts the sequence at maximum + 1.
        /// </summary>
        public override void SwitchIdentityInsertSetting(bool Open, string tableSchema, string tableName, List<string> columnNames = null)
        {
            if (Open)
                return;
            tableSchema = EnsureTableSchema(tableSchema);
            List<DbParameter> paras = new List<DbParameter>();
            string selectIdentity = "select column_name from information_schema.columns where table_schema = @p0 and table_name = @p1 and is_identity ='YES';";
            paras.Add(new NpgsqlParameter("@p0", tableSchema));
            paras.Add(new NpgsqlParameter("@p1", tableName));
            DataTable identityDt = FillData(selectIdentity, null, paras);
            if (identityDt != null && identityDt.Rows.Count > 0 && identityDt.Rows[0][0] != null)
            {
                string columnName = identityDt.Rows[0][0].ToString();
                if (columnNames != null && !columnNames.IgnoreCaseContains(columnName))
                    return;
                //PostgreSQL不存在自增列，“插入自定义值时必须打开 IdentityInsertOn”，在PostgreSql中，此方法调用，主要是为这种情况做自动主键修改处理。
                string wrapperName = GetDBUtilities().GetWrapperFullName(tableName, tableSchema);
                //此处不能使用%@的方式组装sql语句，会由于序列 无法获取 被处理成错误的表
                string sql = $@"select pg_get_serial_sequence('{wrapperName}', '{columnName}') as aa,  max(""{columnName}"") as bb from {wrapperName}";
                identityDt = FillData(sql);
                using (NpgsqlCommand cmd = CreateCommand() as NpgsqlCommand)
                {
                    try
                    {
                        // For example, after explicit ids 1 to 40 the maximum is 40 and the
                        // sequence restarts with 41. On an empty table the maximum is DBNull,
                        // whose text "" fails TryParse, so seqValue stays 0 and the sequence
                        // restarts with 1.
                        if (identityDt != null && identityDt.Rows.Count == 1 && identityDt.Rows[0]["aa"] != null)
                        {
                            string seqColumnName = identityDt.Rows[0]["aa"].ToString();
                            long seqValue = 0;
                            if (identityDt.Rows[0]["bb"] != null)
                            {
                                long.TryParse(identityDt.Rows[0]["bb"].ToString(), out seqValue);
                            }

                            cmd.CommandText = $"alter sequence {seqColumnName} restart with {seqValue + 1}";
                        }
                        cmd.ForguncyExecuteNonQuery(Logs);
                    }
                    catch (Exception ex)
                    {
                        Logger.Exception(ex, cmd.CommandText);
                        throw;
                    }

                }
            }

        }

        /// <summary>
        /// Rebuilds a procedure header from routine metadata. The first non-empty Definition
        /// supplies the body, and each row adds "mode name type", with " = default" appended when
        /// there is a default. Entries are keyed by ordinal position and sorted before joining. The
        /// result has the shape name (IN a int4,OUT b text) AS $BODY$ body $BODY$ LANGUAGE plpgsql.
        /// A procedure without parameters comes back as one joined row with empty parameter fields,
        /// which gives key 0 and an entry of blanks.
        /// </summary>
        public string GetStoredProcedureCreateSql(string schema, string storedProcedureName)
        {
            schema = EnsureTableSchema(schema);
            List<DbParameter> parameters = new List<DbParameter>();
            string sql = GetStoreProcedureInfosSQLFromRoutines(schema, parameters, storedProcedureName);
            DataTable resultTable = FillData(sql, null, parameters);
            string procedureName = GetDBUtilities().GetWrapperFullName(storedProcedureName, schema);
            string definition = "";
            Dictionary<int, string> dic = new Dictionary<int, string>();
            foreach (DataRow row in resultTable.Rows)
            {
                if (string.IsNullOrEmpty(definition))
                {
                    definition = row["Definition"]?.ToString();
                }
                string parName = row["ParName"]?.ToString();
                int parSeq = 0;
                if (!string.IsNullOrEmpty(row["Sequence"]?.ToString()))
                {
                    parSeq = int.Parse(row["Sequence"].ToString());
                }

                string parInputOtput = row["InOut"]?.ToString();
                string dataType = row["DataType"]?.ToString();
                string parDefault = row["ParDefault"]?.ToString();
                if (!string.IsNullOrEmpty(parDefault))
                {
                    dataType = dataType + " = " + parDefault;
                }

                dic.Add(parSeq, $"{parInputOtput} {parName} {dataType}");

            }
            var sorItems = dic.OrderBy(item => item.Key).Select(item => item.Value);
            var script = $"{procedureName} ({string.Join(",", sorItems)}) {Environment.NewLine} AS $BODY$ {definition.Trim()} $BODY$ {Environment.NewLine} LANGUAGE plpgsql";
            return script;
        }


        /// <summary>
        /// Groups rows by SPECIFIC_NAME, so overloads sharing a routine name become separate
        /// entries. Rows with a null ParName, which the LEFT JOIN produces for parameterless
        /// procedures, still create the procedure entry. Parameter types are stored as NpgsqlDbType
        /// member names, such as "Integer".
        /// </summary>
        public List<FgcStoredProcedureInfo> GetStoredProcedureInfos(string tableSchema = "")
        {
            List<DbParameter> parameters = new List<DbParameter>();
            string sql = GetStoreProcedureInfosSQLFromRoutines(tableSchema, parameters);
            DataTable resultTable = FillData(sql, null, parameters);
            List<FgcStoredProcedureInfo> procedures = new List<FgcStoredProcedureInfo>();
            foreach (DataRow row in resultTable.Rows)
            {
                string proName = row["Name"]?.ToString();
                string proSchema = row["oSchema"]?.ToString();            
                string specificName = row["SpecificName"]?.ToString();
                string proNameWithSchema = GetDBUtilities().GetWrapperFullName(proName, proSchema);
                string parName = row["ParName"]?.ToString();
                string parSeq = row["Sequence"]?.ToString();
                string parInputOutPut = row["InOut"]?.ToString();
                string dataType = row["DataType"]?.ToString();
                if (string.IsNullOrEmpty(proNameWithSchema))
                    continue;
                FgcStoredProcedureInfo fgcStored = procedures.FirstOrDefault(a => a.SpecificName == specificName);
                if (fgcStored == null)
                {
                    fgcStored = new FgcStoredProcedureInfo()
                    {
                        Name = row["Name"]?.ToString(),
                        Schema = row["oSchema"]?.ToString(),
                        NameWithSchema = proNameWithSchema,
                        SpecificName = specificName,
                        Parameters = new List<FgcParameterInfo>()
                    };
                    procedures.Add(fgcStored);
                }

                if (!string.IsNullOrEmpty(parName))
                {
                    FgcParameterInfo parameter = new FgcParameterInfo();
                    parameter.Name = parName;
                    if (!string.IsNullOrEmpty(dataType))
                    {
                        parameter.DataType = Common.GetNpgsqlSupportDataTypeStr(dataType).ToString();
                    }
                    if (!string.IsNullOrEmpty(parSeq))
                    {
                        parameter.Sequence = int.Parse(parSeq);
                    }
                    // Compares the mode case-insensitively against in, out and inout. Any other
                    // mode, such as VARIADIC, becomes ReturnValue.
                    if (parInputOutPut.ToLowerInvariant() == "in")
                    {
                        parameter.ParDirection = ParameterDirection.Input;
                    }
                    else if (parInputOutPut.ToLowerInvariant() == "out")
                    {
                        parameter.ParDirection = ParameterDirection.Output;
                    }
                    else if (parInputOutPut.ToLowerInvariant() == "inout")
                    {
                        parameter.ParDirection = ParameterDirection.InputOutput;
                    }
                    else
                    {
                        parameter.ParDirection = ParameterDirection.ReturnValue;
                    }

                    fgcStored.Parameters.Add(parameter);
                }
            }
            // Builds DisplayName from parameters sorted by ordinal. For parameters a and b, the
            // builder holds "a Integer, b Text, ", and Trim followed by Trim(',') leaves "a
            // Integer, b Text", giving name(a Integer, b Text).
            procedures.ForEach(p =>
            {
                List<FgcParameterInfo> pars = p.Parameters.OrderBy(a => a.Sequence).ToList();
                StringBuilder sb = new StringBuilder();
                foreach (FgcParameterInfo parameterInfo in pars)
                {
                    sb.Append($"{parameterInfo.Name} {parameterInfo.DataType}, ");
                }
                p.DisplayName = p.NameWithSchema + @"(" + $"{sb.ToString().Trim().Trim(',')}" + ")";
            });

            return procedures;
        }

        public async Task<IStoredProcedureResult> ExecuteStoredProcedureAsync(string tableSchema, string proName, List<FgcStoredProcedureParameter> parList)
        {
            using (NpgsqlCommand command = CreateCommand() as NpgsqlCommand)
            {
                try
                {
                    proName = GetDBUtilities().GetWrapperFullName(proName, EnsureTableSchema(tableSchema));
                    command.CommandType = CommandType.Text;
                    command.CommandTimeout = 0;
                    StringBuilder parNames = new StringBuilder();
                    foreach (FgcStoredProcedureParameter par in parList)
                    {
                        string name = "@" + par.Name;
                        parNames.Append($"@{par.Name},");
                        NpgsqlDbType npDbType = Common.GetNpgsqlSupportDataTypeStr(par.DataType);
                        command.Parameters.Add(new NpgsqlParameter(name, npDbType));
                        command.Parameters[name].Direction = par.Direction;
                        command.Parameters[name].Value = Common.GetParValue(par) ?? DBNull.Value;
                        if (command.Parameters[name].DbType == DbType.String)
                        {
                            // String parameters get a fixed Size of 65535.
                            command.Parameters[name].Size = 65535;
                        }

                        // A Time parameter holding a DateTime is reduced to its TimeOfDay, so
                        // 09:30 on any day becomes the TimeSpan 09:30.
                        if (npDbType == NpgsqlDbType.Time)
                        {
                            object v = command.Parameters[name].Value;
                            if (v is DateTime dt)
                            {
                                command.Parameters[name].Value = dt.TimeOfDay;
                            }
                        }
                    }

                    command.CommandText = $"call {proName}({parNames.ToString().TrimEnd(',')})";
                    DataTable dataTable = new DataTable();
                    using (NpgsqlDataReader reader = await command.ExecuteReaderAsync())
                    {
                        // With no rows the DataTable has no columns at all, not an empty table
                        // with named columns.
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

                    // Output values are read only after the reader block has been disposed.
                    List<FgcStoredProcedureParameter> pars = new List<FgcStoredProcedureParameter>();
                    foreach (FgcStoredProcedureParameter par in parList)
                    {
                        if (par.Direction != ParameterDirection.Input)
                        {
                            FgcStoredProcedureParameter newPar = par.Clone() as FgcStoredProcedureParameter;
                            newPar.Value = command.Parameters[newPar.Name].Value;
                            pars.Add(newPar);
                        }
                    }

                    return new FgcStoredProcedureResult()
                    {
                        Parameters = pars?.ToArray(),
                        Result = dataTable
                    };
                }
                catch (System.Exception ex)
                {
                    Logger.Exception(ex, command.CommandText, "SwitchIdentityInsertSetting");
                    throw;
                }
            }
        }

        /// <summary>
        /// 返回存储过程基本信息
        /// </summary>
        private string GetStoreProcedureInfosSQLFromRoutines(string tableSchema, List<DbParameter> paras, string procedureName = null)
        {
            // Lists PROCEDURE routines outside the system schemas, LEFT JOINing their parameters
            // so parameterless procedures still appear with null parameter columns. The parameter
            // subquery is limited to the catalog in _databaseName. Optional schema and name
            // filters add @p1 and @p2 to the caller's list, so that same list must go to FillData
            // along with the returned text. Ordering by specific name and then ordinal keeps each
            // procedure's parameters together and in position order.
            string commandText =
    @"SELECT r.ROUTINE_NAME AS Name, r.SPECIFIC_NAME as specificName, r.ROUTINE_SCHEMA AS oSchema, r.ROUTINE_DEFINITION AS Definition, p.PARAMETER_NAME AS ParName, p.ORDINAL_POSITION AS Sequence, p.PARAMETER_MODE AS ""InOut"", p.UDT_NAME AS DataType, p.PARAMETER_DEFAULT AS ParDefault FROM information_schema.ROUTINES AS r LEFT JOIN ( SELECT * FROM information_schema.PARAMETERS WHERE SPECIFIC_CATALOG = @p0 ) AS p ON r.SPECIFIC_NAME = p.SPECIFIC_NAME WHERE r.ROUTINE_TYPE = 'PROCEDURE' and r.ROUTINE_SCHEMA not in ('pg_catalog', 'information_schema') ";
            paras.Add(new NpgsqlParameter("@p0", _databaseName));
            if (!string.IsNullOrEmpty(tableSchema))
            {
                commandText += $@" AND r.ROUTINE_SCHEMA = @p1 ";
                paras.Add(new NpgsqlParameter("@p1", tableSchema));
            }

            if (!string.IsNullOrEmpty(procedureName))
            {
                commandText += $@" AND r.ROUTINE_NAME = @p2 ";
                paras.Add(new NpgsqlParameter("@p2", procedureName));
            }

            commandText += " ORDER BY specificName, Sequence";
            return commandText;
        }


        #endregion

        #region transaction
        /// <summary>
        /// Starts a transaction on the shared connection, using the given isolation level or
        /// Npgsql's default. closeFk is not used. Commands made by CreateCommand after this join
        /// the transaction.
        /// </summary>
        public override void BeginTransaction(System.Data.IsolationLevel? isolationLevel = null, bool closeFk = false)
        {
            if (isolationLevel != null)
            {
                _transaction = _npgsqlConnection.BeginTransaction(isolationLevel.Value);
            }
            else
            {
                _transaction = _npgsqlConnection.BeginTransaction();
            }
        }

        /// <summary>
        /// Does nothing when no transaction is open. Clearing the field means commands created
        /// afterwards run without a transaction.
        /// </summary>
        public override void CommitTransaction()
        {
            if (_transaction != null)
            {
                _transaction.Commit();
                _transaction = null;
            }
        }

        /// <summary>
        /// Calls Rollback on the field directly, so a transaction must be open when this is called.
        /// </summary>
        public override void RollbackTransaction()
        {
            _transaction.Rollback();
            _transaction = null;
        }

        #endregion

        #region 自定义SQL


        /// <summary>
        /// Converts each name-to-(value, type) pair with CreateParameter; a null dictionary passes
        /// null on as the parameter list. The timeout, in seconds, goes straight to
        /// DoSqlExecutionAsync.
        /// </summary>
        public async Task<object> ExecuteSqlAsync(string sqlStatement, IDictionary<string, (object value, int? type)> parameters, int secondTimeout)
        {
            var parameterList = parameters?.Select(CreateParameter).ToArray();
            return await DoSqlExecutionAsync(sqlStatement, parameterList, secondTimeout);
        }
        /// <summary>
        /// When a type code is present, it is cast to NpgsqlDbType and the value is converted by
        /// ConvertParameterValue for that code. Without a code, Npgsql infers the type from the
        /// value.
        /// </summary>
        private NpgsqlParameter CreateParameter(KeyValuePair<string, (object value, int? type)> item)
        {
            if (item.Value.Item2.HasValue)
            {

                return new NpgsqlParameter(item.Key, (NpgsqlDbType)item.Value.Item2.Value)
                {
                    Value = ConvertParameterValue(item.Value.Item1, item.Key, item.Value.Item2.Value)
                };
            }
            return new NpgsqlParameter(item.Key, item.Value.Item1);
        }

        #endregion
        #region GCDBManager

        /// <summary>
        /// Runs the CREATE TABLE text from TableSqlBuilder. When AutoCreateUpdateHelpColumn is set,
        /// it then indexes FGC_UpdateHelp. A failure while indexing is logged with the create text
        /// and swallowed, so the table stays created. This method does not call
        /// UpdateTableSchemaCache.
        /// </summary>
        public override void CreateTable(string tableSchema, DataTable dataTable, FgcCreateTableOptions options = null, CreateObjectOption createObjectOption = CreateObjectOption.ThrowErrorWithNewNameIfNameConflict)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string commandText = TableSqlBuilder.GetCreateTableSql(tableSchema, dataTable, options);
            ExecuteNonQueryCommand(commandText);

            if (options != null && options.AutoCreateUpdateHelpColumn)
            {
                try
                {
                    AddOrUpdateTableIndexes(tableSchema, dataTable.TableName, FgcDBNameManager.UpdateHelpColumnTableIndexName,
                        new List<DBIndexColumn> { new DBIndexColumn { ColumnName = "FGC_UpdateHelp" } });
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex, commandText);
                }
            }
        }

        public void DeleteTable(string tableSchema, string tableName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string commandText = TableSqlBuilder.GetDropTableSql(tableSchema, tableName);
            ExecuteNonQueryCommand(commandText);

            // Refreshes the cached schema for the dropped table after the DROP succeeds.
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        public void RenameTable(string tableSchema, string oldName, string newName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string commandText = TableSqlBuilder.GetRenameTableSql(tableSchema, oldName, newName);
            ExecuteNonQueryCommand(commandText);

            // Refreshes both names, since the cached entries for the old name and the new name
            // both change.
            UpdateTableSchemaCache(oldName, tableSchema);
            UpdateTableSchemaCache(newName, tableSchema);
        }

        public void AddOrUpdateTableIndexes(string tableSchema, string tableName, string indexName, IEnumerable<DBIndexColumn> indexColumns, bool isUnique = false)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // Only the column names of the index columns are passed to the builder; the isUnique
            // flag goes with them.
            string commandText = TableSqlBuilder.GetCreateNonclusteredIndexesSql(tableSchema, tableName, indexName, indexColumns.Select(ic => ic.ColumnName).ToList(), isUnique);
            string dropCommandText = TableSqlBuilder.GetDropIndexSql(tableSchema, tableName, indexName);

            // Sends the drop text followed by the create text as one command, so an existing index
            // of the same name is replaced.
            ExecuteNonQueryCommand(dropCommandText + commandText);
        }


        public override void RemoveTableIndexes(string tableSchema, IEnumerable<string> indexes)
        {
            // pgsql在删除表格中所有列时，会自动删除该表格的索引，所以这里什么也不用做；
        }

        #endregion

        #region GCDBViewManager

        /// <summary>
        /// isNeedCheckView is not used; the view is created directly from the ViewSqlBuilder text.
        /// </summary>
        public void CreateView(string tableSchema, string viewName, string sqlBody, bool isNeedCheckView = true)
        {
            tableSchema = EnsureTableSchema(tableSchema);

            ViewSqlBuilder sqlBuilder = new ViewSqlBuilder();
            string commandText = sqlBuilder.GetCreateViewSql(tableSchema, viewName, sqlBody);
            ExecuteNonQueryCommand(commandText);
        }

        public void DeleteView(string tableSchema, string viewName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            ViewSqlBuilder sqlBuilder = new ViewSqlBuilder();
            string commandText = sqlBuilder.GetDropViewSql(tableSchema, viewName);
            ExecuteNonQueryCommand(commandText);
        }

        public void EditView(string tableSchema, string oldViewName, string newViewName, string newSqlBody, bool isNeedCheckView)
        {
            tableSchema = EnsureTableSchema(tableSchema);

            // 先创建一个新的视图，新的视图名称固定，创建新视图的目的是检查新的视图定义是否能够正确运行并返回正确的结果
            // 注意，如果不能正确运行，下面的 Drop View 不会被执行
            // 另外，最终成功和中间失败后，都要把创建出来的新试图删除
            var tempViewName = "BB5D37EAD05143DA909EADF316BE82";
            try
            {
                // Drops the temporary view before creating it, so a leftover from an earlier
                // failed edit does not block creation. Because the finally block rethrows creation
                // errors after cleanup, an invalid body stops the method before any migration
                // statement runs.
                if (IsViewExist(tableSchema, tempViewName)) DeleteView(tableSchema, tempViewName);
                CreateView(tableSchema, tempViewName, newSqlBody, isNeedCheckView);
            }
            finally
            {
                if (IsViewExist(tableSchema, tempViewName)) DeleteView(tableSchema, tempViewName);
            }

            // SQLServer 不允许直接修改已有的 View, PostgreSQL 只可以使用 CREATE OR REPLACE VIEW 的方式修改已有的 View, 但是不可以修改已有的列
            // 所以只能考虑使用下面的方式:
            // 1. 重命名老的同名视图，新的视图从此命名功能上线 v2
            // 2. 创建新的视图，不以 GUID 命名
            // 3. 删除已经升级到 v2 的视图
            ViewSqlBuilder sqlBuilder = new ViewSqlBuilder();
            var sqlList = sqlBuilder.GetMigrateViewSql(tableSchema, oldViewName, newViewName, newSqlBody);
            // Migration statements run one at a time, in list order, each as its own command. An
            // exception stops the loop at that statement.
            foreach (var sql in sqlList)
            {
                ExecuteNonQueryCommand(sql);
            }
        }

        public string GetViewSelectSql(string tableSchema, string viewName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            List<DbParameter> paras = new List<DbParameter>();
            // The alias "Create View" needs double quotes because it contains a space. When no
            // view matches, Rows[0] throws.
            var sql = "select definition as \"Create View\" from pg_views where viewname = @p0 and  schemaname=@p1";
            paras.Add(new NpgsqlParameter("@p0", viewName));
            paras.Add(new NpgsqlParameter("@p1", tableSchema));
            return FillData(sql, null, paras).Rows[0]["Create View"].ToString();
        }

        #region GCDBColumnManager

        public void AddColumn(string tableSchema, string tableName, DataColumn column)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // Passes a fresh DataColumn that carries only name, type and MaxLength. Nullability,
            // default and uniqueness on the given column are not part of the ALTER.
            string commandText = new AlterTableColumnSqlBuilder().GetAddColumnSql(tableSchema, tableName, new DataColumn(column.ColumnName)
            {
                DataType = column.DataType,
                MaxLength = column.MaxLength
            });
            ExecuteNonQueryCommand(commandText);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        public void ChangeColumnName(string tableSchema, string tableName, string oldName, string newName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string commandText = new AlterTableColumnSqlBuilder().GetRenameColumnSql(tableSchema, tableName, oldName, newName);
            ExecuteNonQueryCommand(commandText);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        public void ChangeColumnType(string tableSchema, string tableName, string columnName, Type type)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            // Builds a new column with only the name and the new type, so the ALTER carries no
            // length or other column settings.
            DataColumn dataColumn = new DataColumn(columnName, type);
            string commandText = new AlterTableColumnSqlBuilder().GetAlterColumnTypeSql(tableSchema, tableName, dataColumn);
            ExecuteNonQueryCommand(commandText);
            UpdateTableSchemaCache(tableName, tableSchema);
        }
        public void ChangeColumnLength(string tableSchema, string tableName, string columnName, string length)
        {
            // Reads the live column through GetTableDefine, which throws FgcDbException when the
            // column is missing. The new length is applied to that copy before the ALTER TYPE text
            // is built from it.
            DataColumn dataColumn = GetDataColumn(tableSchema, tableName, columnName);
            if (!dataColumn.IsColumnSupportChangeLength())
                return; // 类型不匹配，不支持修改长度，就直接 return 了
            dataColumn.ChangeColumnNameLength(length);
            string commandText = new AlterTableColumnSqlBuilder().GetAlterColumnTypeSql(tableSchema, tableName, dataColumn);
            ExecuteNonQueryCommand(commandText);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        public void DeleteColumn(string tableSchema, string tableName, string columnName)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            string commandText = new AlterTableColumnSqlBuilder().GetDropColumnSql(tableSchema, tableName, columnName);
            ExecuteNonQueryCommand(commandText);
            UpdateTableSchemaCache(tableName, tableSchema);
        }

        /// <summary>
        /// columnIndex is not used, so the column is added at the end of the table, exactly as
        /// AddColumn does.
        /// </summary>
        public void InsertColumn(string tableSchema, string tableName, DataColumn dataColumn, int columnIndex)
        {
            tableSchema = EnsureTableSchema(tableSchema);
            AddColumn(tableSchema, tableName, dataColumn);
        }

        /// <summary>
        /// For DefaultValue, it sets the default through the builder. For Unique, true adds a
        /// unique constraint and false drops every unique constraint listing the column, including
        /// multi-column ones. For Required, it sets or drops NOT NULL. A non-bool value for Unique
        /// or Required, or any other update type, leaves the command empty, so nothing runs. The
        /// cache is refreshed and newValue returned either way.
        /// </summary>
        public object UpdateColumn(string tableSchema, string tableName, string columnName, ColumnUpdateType type, object newValue)
        {
            tableSchema = EnsureTableSchema(tableSchema);

            string commandText = "";
            switch (type)
            {
                case ColumnUpdateType.DefaultValue:
                    commandText = new AlterTableColumnSqlBuilder().GetAlterColumnDefaultValueSql(tableSchema, tableName, columnName, newValue);
                    break;
                case ColumnUpdateType.Unique:
                    if (newValue is bool)
                    {
                        bool uniqueData = (bool)newValue;
                        if (uniqueData)
                        {
                            commandText = new AlterTableColumnSqlBuilder().GetAddColumnUniqueSql(tableSchema, tableName, columnName);
                        }
                        else
                        {
                            List<UniqueColumn> uniqeColumns = GetUniqeColumns(tableSchema, tableName, columnName);
                            if (uniqeColumns.Any())
                            {
                                // Several drops are joined with newlines and sent as one command.
                                commandText = string.Join(Environment.NewLine,
                                    uniqeColumns.Select(p => TableSqlBuilder.GetDropConstraintSql(tableSchema, tableName, p.Constraint_Name)));
                            }
                        }
                    }

                    break;
                case ColumnUpdateType.Required:
                    if (newValue is bool)
                    {
                        bool requireData = (bool)newValue;
                        commandText = new AlterTableColumnSqlBuilder().GetAlterColumnRequireSql(tableSchema, tableName, columnName, requireData);
                    }

                    break;
            }

            if (!string.IsNullOrEmpty(commandText))
            {
                ExecuteNonQueryCommand(commandText);
            }

            UpdateTableSchemaCache(tableName, tableSchema);

            return newValue;
        }

        /// <summary>
        /// Builds the whole table definition just to return one column. DataColumnCollection
        /// lookups ignore case, so "Name" finds a column named "name".
        /// </summary>
        private DataColumn GetDataColumn(string tableSchema, string tableName, string columnName)
        {
            DataTable dt = GetTableDefine(tableSchema, tableName);
            if (dt.Columns.Contains(columnName))
            {
                return dt.Columns[columnName];
            }

            throw new FgcDbException("Column is not exist");
        }

        private List<UniqueColumn> GetUniqeColumns(string tableSchema, string tableName, string columnName)
        {
            // Filters by table, column and schema, so each row is one unique constraint that
            // includes this column.
            DataTable uniqeColumns = GetAllSpecificConstraint(PostgreSQLWrapperConstraintType.Unique, tableSchema, tableName, columnName);
            List<UniqueColumn> list = new List<UniqueColumn>();
            foreach (DataRow dr in uniqeColumns.Rows)
            {
                list.Add(new UniqueColumn() { Colums_Name = dr["COLUMN_NAME"].ToString(), Constraint_Name = dr["CONSTRAINT_NAME"].ToString() });
            }
            return list;
        }
        public List<string> GetUniqueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
        {
            return GetUniqeColumns(tableSchema, tableName, columnName).Select(item => item.Constraint_Name).ToList();
        }

        public List<string> GetPrimaryKeyConstrainNameOnTable(string tableSchema, string tableName)
        {
            // Returns one entry per key column, so a two-column primary key yields the same
            // constraint name twice.
            DataTable pColumns = GetAllSpecificConstraint(PostgreSQLWrapperConstraintType.PrimaryKey, tableSchema, tableName, null);
            List<string> list = new List<string>();
            foreach (DataRow dr in pColumns.Rows)
            {
                list.Add(dr["CONSTRAINT_NAME"].ToString());
            }
            return list;
        }

        /// <summary>
        /// Always returns null: in PostgreSQL a column default is set on the column itself, not
        /// held in a named constraint.
        /// </summary>
        public List<string> GetDefaultValueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
        {
            return null;
        }




        #endregion

        #endregion
        #region OldDesginer
        /// <summary>
        /// The shared NpgsqlDButilities instance supplies name quoting, full wrapped names and the
        /// table alias keyword used throughout this class.
        /// </summary>
        protected override IDBUtilities GetDBUtilities()
        {
            return NpgsqlDButilities.Instance;
        }


        public string TableAliasKeyWord
        {
            get => GetDBUtilities().TableAliasKeyWord;
        }

        public IAutoIDGeneratorContext AutoIDGeneratorContext
        {
            get => AutoIDContext;
            // Each assignment stores the context and then creates and initializes an
            // NpgsqlAutoIDGenerator over it. It must be set before
            // InsertRowAndGetQueryDicInfoAsync, which creates its generator from this context.
            set
            {
                AutoIDContext = value;
                NpgsqlAutoIDGenerator generator = new NpgsqlAutoIDGenerator(AutoIDContext);
                generator.InitAutoIDGenerator();
            }
        }


        /// <summary>
        /// Builds SELECT columns FROM table, followed by an optional WHERE clause and an optional
        /// Limit. GetWhereString adds the condition values to parameters. For example, maxCount 10
        /// with no query gives SELECT cols FROM table Limit 10.
        /// </summary>
        protected override string GetSelectCommand(string tableName, string tableSchema, Dictionary<string, object> queryInfos, ICollection<DbParameter> parameters, int? maxCount = null, List<string> columns = null)
        {
            //表的名字
            string currentTableName = GetTableNameString(tableName, tableSchema);

            //最大记录的条数
            string limitInfoString = null;
            if (maxCount != null)
                limitInfoString = string.Format("Limit {0}", maxCount.Value.ToString());

            //获取查询的条件
            //异常使用参数化来执行
            string columnsSQL = GetSelectColumnNamesString(tableName, tableSchema, columns);
            string strSql;
            if (queryInfos != null && queryInfos.Count > 0)
            {
                string whereString = GetWhereString(tableSchema, tableName, new List<Dictionary<string, object>> { queryInfos }, parameters);
                strSql = String.Format("SELECT {3} FROM {0} WHERE {1} {2}", currentTableName, whereString, limitInfoString, columnsSQL);
            }
            else
            {
                strSql = String.Format("SELECT {2} FROM {0} {1}", currentTableName, limitInfoString, columnsSQL);
            }

            return strSql;
        }


        /// <summary>
        /// Wraps the formula SQL, inserted as given, in a select over the aliased source table.
        /// limit 1 returns at most one row, enough to show whether the expression runs.
        /// </summary>
        public string GetTestFormulaSql(string formulaFieldSQL, string sourceTableSchema, string sourceTableName, string aliases)
        {
            sourceTableName = GetTableNameString(sourceTableName, sourceTableSchema);
            return string.Format(" select {0} from {1} as {2} limit 1 ", formulaFieldSQL, sourceTableName, aliases);
        }

        public override bool CheckDataTableRowVersion(string tableName, string tableSchema, string rowVersionName)
        {
            // Contains on the cached schema's columns ignores case.
            var dt = GetDataTableSchema(tableName, tableSchema);
            return dt.Columns.Contains(rowVersionName);
        }

        #region 插入

        protected async override Task<Dictionary<string, object>> InsertRowAndGetQueryDicInfoAsync(DataRow masterRow, Dictionary<string, object> queryDic, string masterTableSchema, List<string> neededColumnNames, Dictionary<string, FgcAutoGenreatedIDInfo> autoGeneratedIDInfos)
        {
            masterTableSchema = EnsureTableSchema(masterTableSchema);
            DataTable masterTable = masterRow.Table;
            Dictionary<string, object> masterValues = new Dictionary<string, object>();
            IAutoIDGenerator autoIDGenerator = (IAutoIDGenerator)AutoIDGeneratorContext.CreateIAutoIDGenerator();
            autoIDGenerator.UpdateDataRowWithAutoGeneratedID(masterRow.Table.TableName, masterTableSchema, masterRow, autoGeneratedIDInfos);
            ICollection<DbParameter> parameters = CreateParameterCollection();
            string sql = GetSqlStrOfInsertAndReturnRowData(masterTable, masterRow, parameters, masterTableSchema, neededColumnNames);
            using (DbCommand cmd = CreateCommand())
            {
                try
                {
                    BuildCommand(cmd, sql, parameters);

                    using (var reader = await cmd.ForguncyExecuteReaderAsync(Logs))
                    {
                        if (reader != null && !reader.IsClosed)
                        {
                            if (reader.HasRows)
                            {
                                await reader.ReadAsync();
                                foreach (var key in neededColumnNames)
                                {
                                    // Each needed column must appear in the RETURNING list;
                                    // GetOutPutColumnNamesString builds that list from the same
                                    // names.
                                    masterValues.Add(key, reader[key]);
                                }
                            }
                            else
                            {
                                await reader.ReadAsync();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Exception(e, cmd.CommandText);
                    throw;
                }
            }

            if (masterValues == null || masterValues.Count == 0)
            {
                masterValues = ValidateQueryDicInfos(masterRow, queryDic);
            }


            return masterValues;
        }


        protected override string GetValidateColumnNamesSQL(string tableParameterName, string tableSchemaParameterName)
        {
            string sql = string.Format("SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE {1} AND TABLE_NAME = {0} ", tableParameterName, DATATYPEFILTERCLAUSE);
            if (tableSchemaParameterName != null)
            {
                sql += string.Format("AND TABLE_SCHEMA = {0}", tableSchemaParameterName);
            }
            sql += " ORDER BY ORDINAL_POSITION";
            return sql;
        }

        /// <summary>
        /// Explicit columns are quoted with GetObjectNameWithSeparator, and an empty non-null list
        /// yields an empty string. Without explicit columns, the validated names are wrapped in
        /// double quotes, with "*" used only when there are none.
        /// </summary>
        protected override string GetSelectColumnNamesString(string tableName, string tableSchema, List<string> columns = null)
        {
            if (columns != null)
            {
                return string.Join(",", columns.Select(s => GetDBUtilities().GetObjectNameWithSeparator(s)));
            }

            string columnsStr = JoinColumnNames(tableName, tableSchema, "\"", "\"");
            if (!string.IsNullOrEmpty(columnsStr))
                return columnsStr;
            return "*";
        }

        /// <summary>
        /// Wraps each requested name in double quotes. An empty list becomes "*", so RETURNING then
        /// gives back every column.
        /// </summary>
        private string GetOutPutColumnNamesString(List<string> columns)
        {
            string columnsStr = JoinColumnNames(columns, "\"", "\"");
            if (!string.IsNullOrEmpty(columnsStr))
                return columnsStr;
            return "*";
        }

        private string JoinColumnNames(List<string> columns, string prefix, string suffix)
        {
            return string.Join(",",
                columns.Select(s => prefix + s + suffix));
        }

        /// <summary>
        /// Fetches the validated column names for the table before wrapping each name in the prefix
        /// and suffix.
        /// </summary>
        private string JoinColumnNames(string tableName, string tableSchema, string prefix, string suffix)
        {
            return string.Join(",",
                GetValidateColumnNames(tableName, tableSchema).Select(s => prefix + s + suffix));
        }

        /// <summary>
        /// Builds INSERT INTO "schema"."table" (columns) VALUES (values) RETURNING outputs,
        /// collecting parameters from the row.
        /// </summary>
        private string GetSqlStrOfInsertAndReturnRowData(DataTable dataTable, DataRow row,
            ICollection<DbParameter> parameters, string tableSchema, List<string> columnNames)
        {
            string columns = GetColumnNamesString(dataTable);
            var tableDataTypeInfo = GetTableDataTypeInfo(dataTable.TableName, tableSchema);
            string values = GetColumnValuesString(dataTable, row, parameters, tableSchema, tableDataTypeInfo);

            string returnColumns = GetOutPutColumnNamesString(columnNames);
            // When the row contributes no columns, it picks the first schema column that is not
            // auto-increment, not read-only and not in the primary key, and inserts DEFAULT into
            // it. The statement still has a column list and a value, and the row gets default
            // values throughout.
            if (string.IsNullOrEmpty(columns))
            {
                DataTable schema = GetDataTableSchema(dataTable.TableName, tableSchema);
                foreach (DataColumn dataColumn in schema.Columns)
                {
                    if (dataColumn.AutoIncrement == false
                        && dataColumn.ReadOnly == false
                        && !schema.PrimaryKey.Any(a => a.ColumnName == dataColumn.ColumnName))
                    {
                        columns = GetFieldNameString(dataColumn.ColumnName);
                        break;
                    }
                }

                values = "DEFAULT";
            }

            return $"INSERT INTO \"{tableSchema}\".\"{dataTable.TableName}\" ({columns}) VALUES ({values}) RETURNING {returnColumns} ;";
        }

        #endregion

        #region 触发器

        protected override string GetCheckTriggerExistSqlCommand(string databaseName, string triggerName)
        {
            return @"SELECT  
                name
            FROM 
                sys.triggers  
            WHERE 
                type = 'TR' And name = '" + triggerName?.Replace("'", "''") + "';";
        }

        public override string GetCreateTriggerSqlCommand(string tableName, string triggerName, string triggerTime,
            string triggerEvent,
            string command)
        {
            return string.Format("CREATE TRIGGER {0} ON {1} {2} {3} AS {4}", triggerName, tableName, triggerTime, triggerEvent, command);
        }

        #endregion

        /// <summary>
        /// The name is formatted straight into the statement, so it must be a valid unquoted
        /// identifier, which PostgreSQL folds to lower case.
        /// </summary>
        public void CreateDatabase(string databaseName)
        {
            string commandText = string.Format("CREATE DATABASE {0}", databaseName);
            ExecuteNonQueryCommand(commandText);
        }

        public void DropDatabase(string databaseName)
        {
            // IF EXISTS makes dropping a missing database succeed without error.
            string commandText = string.Format("DROP DATABASE IF EXISTS {0}", databaseName);
            ExecuteNonQueryCommand(commandText);
        }

        /// <summary>
        /// Does nothing; the connection's database is fixed by its connection string.
        /// </summary>
        public void UseDatabase(string databaseName)
        {

        }

        public override DataTable GetAllData(string tableSchema, string tableName)
        {
            // Passes the definition from GetTableDefine to FillData as the target table for all
            // rows.
            DataTable schema = GetTableDefine(tableSchema, tableName);
            var sql = string.Format("SELECT * FROM {0}", GetDBUtilities().GetWrapperFullName(tableName, tableSchema));
            return FillData(sql, schema, null);
        }


        #endregion

        #region Other

        /// <summary>
        /// Disposes the connection and then the transaction, setting each field to null so a second
        /// call does nothing. Exceptions are swallowed. The same steps run whether disposing is
        /// true or false, and the finalizer calls this method with false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                _npgsqlConnection?.Dispose();
                _npgsqlConnection = null;
                _transaction?.Dispose();
                _transaction = null;
            }
            catch
            {
            }
        }

        ~PostgreSqlWrapper()
        {
            this.Dispose(false);
        }

        #endregion
        #region IDataBaseWrapper

        /// <summary>
        /// The explicit interface members below forward to the base class's members of the same
        /// names.
        /// </summary>
        string IDataBaseWrapper.DatabaseWrapperType => DatabaseWrapperType;
        string IDataBaseWrapper.DataProviderName => DataProviderName;

        DataBasePluginConfig IDataBaseWrapper.DataBaseConfigContext
        {
            get => base.DataBaseConfigContext;
            set => base.DataBaseConfigContext = value;
        }

        string IDataBaseWrapper.LanguageContext
        {
            get => LanguageContext;
            set => LanguageContext = value;
        }

        ISqlTranslatorContext IDataBaseWrapper.SqlTranslatorContext
        {
            get => SqlTranslatorContext;
            set => SqlTranslatorContext = value;
        }

        List<DatabaseHandleResult> ISupportLog.Logs
        {
            get => Logs;
            set => Logs = value;
        }

        ColumnInfo IAutoIDGeneratorDataBaseHelper.GetColumnInfoFromDb(string tableSchema, string tableName, string columnName)
        {
            // Forwards to the base class's GetColumnInfoFromDb with the same arguments.
            return GetColumnInfoFromDb(tableSchema, tableName, columnName);
        }

        #endregion
    }
}
