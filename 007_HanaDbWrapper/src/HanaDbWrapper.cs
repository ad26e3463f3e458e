/*
 * Adapts an SAP HANA database to the host's data-wrapper contract by holding one open
 * HanaConnection and at most one current transaction; each command made by CreateCommand is bound
 * to both. Schema discovery reads HANA system views (TABLES, VIEWS, TABLE_COLUMNS, CONSTRAINTS,
 * SEQUENCES, PROCEDURES) and assembles the results into a DataTable that describes columns, keys,
 * uniqueness, defaults and auto-increment. The DDL methods build statements through the SQL
 * builder helpers, run them, and then call UpdateTableSchemaCache so later schema reads see the
 * change. Every row insert ends in InsertRowInternalAsync, one statement per row, with the batch
 * paths adding identity-column removal, progress reporting and, in one path, a transaction.
 * Queries pass through BuildCommand and ReadTableAsync, which returns either a DataTable of
 * object-typed columns or an affected-row count, and a null or empty schema name falls back to
 * DBADMIN throughout.
 */
using DaMengDb;
using Forguncy;
using ForguncyCoreUtilities;
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.Log;
using GrapeCity.Forguncy.ServerApi;
using Microsoft.Extensions.Logging;
using Sap.Data.Hana;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace HanaDbWrapper
{
	/// <summary>
	/// Implements the host's table, schema, log and auto-ID interfaces on top of DataWrapperBase;
	/// the explicit interface members below only forward to the base-class properties of the same
	/// name, so the interface view and the base view share one state.
	/// </summary>
	[Designer("HanaDbWrapperDesigner.HanaDbWrapperDesigner, HanaDbWrapperDesigner")]
	[Icon("pack://application:,,,/HanaDbWrapper;component/Resources/Icon.png")]
	public class HanaDbWrapper : DataWrapperBase, IDataBaseWrapper, IDisposable, ITableBasicEditable, ITableSchemaEditable, ITableExtensionMethod, ISupportLog, IAutoIDGeneratorDataBaseHelper
	{
		/// <summary>
		/// Opened in the constructor when a non-empty connection string is given and left null
		/// otherwise; CreateCommand, GetConnection, GetRelationTable and the transaction methods
		/// all read it. Dispose sets it back to null.
		/// </summary>
		private HanaConnection _connection;
		/// <summary>
		/// Set by BeginTransaction and cleared by commit or rollback. CreateCommand copies whatever
		/// transaction is current when the command is created, so a command created before
		/// BeginTransaction is not enlisted in it.
		/// </summary>
		private HanaTransaction _transaction;
		/// <summary>
		/// Used in GetValidColumn so that ARRAY-typed columns are left out of the column list, and
		/// therefore out of the SELECT that builds the table definition.
		/// </summary>
		public const string DATATYPEFILTERCLAUSE = "DATA_TYPE_NAME NOT IN ('ARRAY')";
		protected override bool SettingParameterTypeWhenUpdate => true;

		string IDataBaseWrapper.DatabaseWrapperType => base.DatabaseWrapperType;

		DataBasePluginConfig IDataBaseWrapper.DataBaseConfigContext
		{
			get
			{
				return base.DataBaseConfigContext;
			}
			set
			{
				base.DataBaseConfigContext = value;
			}
		}

		string IDataBaseWrapper.LanguageContext
		{
			get
			{
				return base.LanguageContext;
			}
			set
			{
				base.LanguageContext = value;
			}
		}

		ISqlTranslatorContext IDataBaseWrapper.SqlTranslatorContext
		{
			get
			{
				return base.SqlTranslatorContext;
			}
			set
			{
				base.SqlTranslatorContext = value;
			}
		}

		List<DatabaseHandleResult> ISupportLog.Logs
		{
			get
			{
				return base.Logs;
			}
			set
			{
				base.Logs = value;
			}
		}

		/// <summary>
		/// Comes from the HanaDbUtilities singleton returned by GetDBUtilities.
		/// </summary>
		public string TableAliasKeyWord => GetDBUtilities().TableAliasKeyWord;

		ColumnInfo IAutoIDGeneratorDataBaseHelper.GetColumnInfoFromDb(string tableSchema, string tableName, string columnName)
		{
			return base.GetColumnInfoFromDb(tableSchema, tableName, columnName);
		}

		/// <summary>
		/// The getter and setter share the base AutoIDContext field that InsertRowAsync later uses
		/// to create the ID generator.
		/// </summary>
		public IAutoIDGeneratorContext AutoIDGeneratorContext
		{
			get
			{
				return AutoIDContext;
			}
			set
			{
				AutoIDContext = value;
				// Each assignment runs the generator's initialization against the new context; the
				// generator object itself is not kept afterwards.
				new HanaAutoIDGenerator(AutoIDContext).InitAutoIDGenerator();
			}
		}

		public int DefaultMaxColumnLength => 500;

		public string DataProviderName => Resource.DataSource_Hana;

		public string DataProviderNameShort => Resource.DataProvider_Hana_Short;

		public string DataProviderNameDescription => Resource.DataProvider_Hana_Description;

		public string DataSourceTitle => Resource.DataSource_Hana;

		public string DataSourceDescription => Resource.DataProvider_Hana_DataSource_Description;

		/// <summary>
		/// Returns the shared SqlTranslatorContext cast to IFormulaSqlTranslator, which is null if
		/// the context does not implement that interface. The HanaFormulaTranslator is constructed
		/// over that context, but it is not what gets returned.
		/// </summary>
		public IFormulaSqlTranslator GetTranslator()
		{
			_ = new HanaFormulaTranslator(SqlTranslatorContext);
			return SqlTranslatorContext as IFormulaSqlTranslator;
		}

		/// <summary>
		/// A null or empty connection string leaves _connection null, so only members that never
		/// touch the connection can be used. Otherwise the connection is created and opened at
		/// once, so a bad string or an unreachable server throws from the constructor.
		/// </summary>
		public HanaDbWrapper(string connectionStr) : base(connectionStr, new Guid("1b8beeff-ad66-3597-af14-b1a2cb28838a"))
		{
			if (string.IsNullOrEmpty(connectionStr))
			{
				return;
			}
			// CreateConnection always builds a HanaConnection, so this cast yields the object it
			// was given.
			_connection = CreateConnection(connectionStr) as HanaConnection;
			_connection.Open();
		}

		/// <summary>
		/// Runs once, before the type is first used, so the resolver is in place before any HANA
		/// provider type has to load.
		/// </summary>
		static HanaDbWrapper()
		{
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
		}

		/// <summary>
		/// Handles only requests whose assembly name contains "Sap.Data.Hana.Core" and returns null
		/// for all others, which lets normal probing and other handlers continue. It searches the
		/// folder named by the HDBDOTNETCORE environment variable, including all subfolders. If the
		/// variable is unset or no file matches, it also returns null.
		/// </summary>
		public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			if (!args.Name.Contains("Sap.Data.Hana.Core"))
			{
				return null;
			}
			string environmentVariable = Environment.GetEnvironmentVariable("HDBDOTNETCORE");
			if (string.IsNullOrEmpty(environmentVariable))
			{
				return null;
			}
			// Matches any file name that starts with "Sap.Data.Hana.Core" and ends with ".dll",
			// e.g. "Sap.Data.Hana.Core.dll" in any subfolder. Array.Find takes the first match in
			// the order GetFiles returns them, so with several candidates the choice follows that
			// order.
			string text = Array.Find(Directory.GetFiles(environmentVariable, "*", SearchOption.AllDirectories), (string file) => Path.GetFileName(file) is string text2 && text2.StartsWith("Sap.Data.Hana.Core") && text2.EndsWith(".dll"));
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			return Assembly.LoadFrom(text);
		}

		/// <summary>
		/// Checks only the default schema, not the schema passed to CreateTable or CreateView, and
		/// creates it when SCHEMAS has no row with exactly that name. Any failure, such as missing
		/// privileges, is logged as a warning and swallowed, so the caller goes on to its own DDL.
		/// </summary>
		private void TryCreateSchema()
		{
			try
			{
				string defaultTableSchema = GetDefaultTableSchema();
				// The match is an exact, case-sensitive string comparison against each SCHEMA_NAME
				// value.
				if (!FillData("SELECT SCHEMA_NAME FROM SCHEMAS").Rows.OfType<DataRow>().Select(delegate (DataRow r)
				{
					string result2 = r["SCHEMA_NAME"]?.ToString();
					return result2;
				})
					.Any(delegate (string s)
					{
						bool result = s == defaultTableSchema;
						return result;
					}))
				{
					ExecuteNonQueryCommand("CREATE SCHEMA " + defaultTableSchema);
				}
			}
			catch (Exception exception)
			{
				Logger.Exception(exception, null, LogLevel.Warning);
			}
		}

		/// <summary>
		/// Shows the pattern the column and table DDL methods follow: resolve the schema, build the
		/// statement, execute it, then refresh the cached schema for that table so later
		/// GetDataTableSchema calls reflect the change.
		/// </summary>
		public void AddColumn(string tableSchema, string tableName, DataColumn column)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			string addColumnSql = AlterTableColumnSqlBuilder.GetAddColumnSql(tableSchema, tableName, column);
			ExecuteNonQueryCommand(addColumnSql);
			UpdateTableSchemaCache(tableName, tableSchema);
		}

		/// <summary>
		/// Reads the live column definition first, and throws FgcDbException if the column is
		/// missing. When the column's type does not allow a length change, nothing runs and the
		/// cache is not refreshed, so the call ends without effect or error.
		/// </summary>
		public void ChangeColumnLength(string tableSchema, string tableName, string columnName, string length)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			DataColumn dataColumn = GetDataColumn(tableSchema, tableName, columnName);
			if (dataColumn.IsColumnSupportChangeLength())
			{
				// The DataColumn is changed in place before the ALTER statement is built, because
				// the builder reads the new length from the column object.
				dataColumn.ChangeColumnNameLength(length);
				string alterColumnTypeSql = AlterTableColumnSqlBuilder.GetAlterColumnTypeSql(tableSchema, tableName, dataColumn);
				ExecuteNonQueryCommand(alterColumnTypeSql);
				UpdateTableSchemaCache(tableName, tableSchema);
			}
		}

		/// <summary>
		/// Each call runs the full GetTableDefine sequence of several metadata queries, so it costs
		/// several round trips to the server.
		/// </summary>
		private DataColumn GetDataColumn(string tableSchema, string tableName, string columnName)
		{
			DataTable tableDefine = GetTableDefine(tableSchema, tableName);
			if (tableDefine.Columns.Contains(columnName))
			{
				return tableDefine.Columns[columnName];
			}
			throw new FgcDbException("Column is not exist");
		}

		public void ChangeColumnName(string tableSchema, string tableName, string oldName, string newName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			string renameColumnSql = AlterTableColumnSqlBuilder.GetRenameColumnSql(tableSchema, tableName, oldName, newName);
			ExecuteNonQueryCommand(renameColumnSql);
			UpdateTableSchemaCache(tableName, tableSchema);
		}

		/// <summary>
		/// Always throws NotSupportedException, so callers must handle that exception.
		/// </summary>
		public void ChangeColumnType(string tableSchema, string tableName, string columnName, Type type)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The command is cast to HanaCommand; a command from another provider reaches the adapter
		/// as null.
		/// </summary>
		public override DbDataAdapter CreateAdapter(DbCommand cmd)
		{
			return new HanaDataAdapter(cmd as HanaCommand);
		}

		/// <summary>
		/// For example, formula "A+B", schema S, table T and alias t give "SELECT A+B FROM
		/// &lt;qualified S.T&gt; AS t LIMIT 5". The table part is whatever GetTableNameString
		/// produces, and the result is capped at five rows.
		/// </summary>
		public string GetTestFormulaSql(string formulaFieldSQL, string sourceTableSchema, string sourceTableName, string aliases)
		{
			sourceTableName = GetTableNameString(sourceTableName, sourceTableSchema);
			return $"SELECT {formulaFieldSQL} FROM {sourceTableName} AS {aliases} LIMIT 5";
		}

		/// <summary>
		/// Every command shares the single connection and carries the transaction current at this
		/// moment, or none.
		/// </summary>
		public override DbCommand CreateCommand()
		{
			HanaCommand obj = _connection.CreateCommand();
			obj.Transaction = _transaction;
			return obj;
		}

		public DbConnectionStringBuilder CreateConnectionStringBuilder(string connectionStr)
		{
			return new HanaConnectionStringBuilder(connectionStr);
		}

		public void DeleteColumn(string tableSchema, string tableName, string columnName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			string dropColumnSql = AlterTableColumnSqlBuilder.GetDropColumnSql(tableSchema, tableName, columnName);
			ExecuteNonQueryCommand(dropColumnSql);
			UpdateTableSchemaCache(tableName, tableSchema);
		}

		/// <summary>
		/// Only null or empty input falls back to DBADMIN; a whitespace-only name passes through
		/// unchanged.
		/// </summary>
		public override string EnsureTableSchema(string tableSchema)
		{
			if (!string.IsNullOrEmpty(tableSchema))
			{
				return tableSchema;
			}
			return GetDefaultTableSchema();
		}

		/// <summary>
		/// Returns the DATABASE_NAME column of M_DATABASES, one entry per row in result order; a
		/// value that is not a string becomes null through the as-cast.
		/// </summary>
		public List<string> EnumerateDataSchemas()
		{
			List<string> list = new List<string>();
			DataTable dataTable = FillData("SELECT DATABASE_NAME FROM M_DATABASES");
			for (int i = 0; i < dataTable.Rows.Count; i++)
			{
				list.Add(dataTable.Rows[i][0] as string);
			}
			return list;
		}

		public override DbConnection GetConnection()
		{
			return _connection;
		}

		/// <summary>
		/// Empty filters return every table outside the excluded schemas, in schema-then-name
		/// order, and each entry is tagged with this wrapper's type.
		/// </summary>
		public List<DBTableInfo> GetDBAllTableInfo(string tableSchema = "", string tableName = "")
		{
			List<DBTableInfo> list = new List<DBTableInfo>();
			foreach (DataRow row in GetAllTables(tableSchema, tableName).Rows)
			{
				list.Add(new DBTableInfo
				{
					Schema = row[0]?.ToString(),
					Name = row[1]?.ToString(),
					DBType = base.DatabaseWrapperType
				});
			}
			return list;
		}

		/// <summary>
		/// Each filter is added only when its argument is non-empty, with its own named parameter.
		/// For example, schema S and table T give "... NOT IN (...) AND SCHEMA_NAME = :p1 AND
		/// TABLE_NAME = :p2 ORDER BY ..." with two parameters, while a table name alone adds just
		/// the :p2 clause.
		/// </summary>
		private DataTable GetAllTables(string tableSchema, string tableName)
		{
			string text = "";
			List<HanaParameter> list = new List<HanaParameter>();
			if (!string.IsNullOrEmpty(tableSchema))
			{
				text += " AND SCHEMA_NAME = :p1 ";
				list.Add(new HanaParameter(":p1", tableSchema));
			}
			if (!string.IsNullOrEmpty(tableName))
			{
				text += " AND TABLE_NAME = :p2 ";
				list.Add(new HanaParameter(":p2", tableName));
			}
			// The NOT IN list is a fixed literal interpolated as a constant, so tables in any
			// schema it names are never returned, even when that schema is asked for explicitly.
			string text2 = $"SELECT SCHEMA_NAME, TABLE_NAME FROM TABLES WHERE SCHEMA_NAME NOT IN ({"'SYS', '_SYS_AFL', '_SYS_AUDIT', '_SYS_BI', '_SYS_DI', '_SYS_EPM', '_SYS_PLAN_STABILITY', '_SYS_REPO', '_SYS_RT', '_SYS_SECURITY', '_SYS_SQL_ANALYZER', '_SYS_STATISTICS', '_SYS_TASK', '_SYS_ADVISOR', '_SYS_BIC', '_SYS_DATA_ANONYMIZATION', '_SYS_TELEMETRY', '_SYS_WORKLOAD_REPLAY', '_SYS_XS', 'HANA_XS_BASE', 'SAP_REST_API', 'SAP_XS_LM_PE', 'SAP_XS_LM', 'SAP_XS_USAGE', 'UIS', 'SYS_DATABASES', '_SYS_HOST_SNAPSHOT', 'PAL_STEM_TFIDF', 'SAP_PA_APL', '_SYS_DI#BROKER_CG'"}) {text} ORDER BY SCHEMA_NAME, TABLE_NAME";
			return FillData(text2, null, list);
		}

		/// <summary>
		/// Same shape as GetAllTables but over VIEWS, filtering on VIEW_NAME and excluding the same
		/// fixed schema list.
		/// </summary>
		private DataTable GetAllViews(string viewSchema, string viewName)
		{
			string text = "";
			List<HanaParameter> list = new List<HanaParameter>();
			if (!string.IsNullOrEmpty(viewSchema))
			{
				text += " AND SCHEMA_NAME = :p1 ";
				list.Add(new HanaParameter(":p1", viewSchema));
			}
			if (!string.IsNullOrEmpty(viewName))
			{
				text += " AND VIEW_NAME = :p2 ";
				list.Add(new HanaParameter(":p2", viewName));
			}
			string text2 = $"SELECT SCHEMA_NAME, VIEW_NAME FROM VIEWS WHERE SCHEMA_NAME NOT IN ({"'SYS', '_SYS_AFL', '_SYS_AUDIT', '_SYS_BI', '_SYS_DI', '_SYS_EPM', '_SYS_PLAN_STABILITY', '_SYS_REPO', '_SYS_RT', '_SYS_SECURITY', '_SYS_SQL_ANALYZER', '_SYS_STATISTICS', '_SYS_TASK', '_SYS_ADVISOR', '_SYS_BIC', '_SYS_DATA_ANONYMIZATION', '_SYS_TELEMETRY', '_SYS_WORKLOAD_REPLAY', '_SYS_XS', 'HANA_XS_BASE', 'SAP_REST_API', 'SAP_XS_LM_PE', 'SAP_XS_LM', 'SAP_XS_USAGE', 'UIS', 'SYS_DATABASES', '_SYS_HOST_SNAPSHOT', 'PAL_STEM_TFIDF', 'SAP_PA_APL', '_SYS_DI#BROKER_CG'"}) {text} ORDER BY SCHEMA_NAME, VIEW_NAME";
			return FillData(text2, null, list);
		}

		/// <summary>
		/// Mirrors GetDBAllTableInfo for views: row column 0 is the schema and column 1 the view
		/// name.
		/// </summary>
		public List<DBViewInfo> GetDBAllViewInfo(string tableSchema = "", string viewName = "")
		{
			List<DBViewInfo> list = new List<DBViewInfo>();
			foreach (DataRow row in GetAllViews(tableSchema, viewName).Rows)
			{
				list.Add(new DBViewInfo
				{
					Schema = row[0]?.ToString(),
					Name = row[1]?.ToString(),
					DBType = base.DatabaseWrapperType
				});
			}
			return list;
		}

		protected override DBUtilities GetDBUtilities()
		{
			return HanaDbUtilities.Instance;
		}

		/// <summary>
		/// Returns a fixed name rather than reading the connection's user or current schema;
		/// EnsureTableSchema substitutes it wherever a schema is null or empty.
		/// </summary>
		public string GetDefaultTableSchema()
		{
			return "DBADMIN";
		}

		/// <summary>
		/// Builds a new dictionary on every read, so a caller that edits the result does not affect
		/// others. The values are display templates and are never executed here.
		/// </summary>
		public IDictionary<string, string> CommonlyUsedStatements => new Dictionary<string, string>
		{
			["SELECT"] = "SELECT column1, column2 ... FROM table_name WHERE [condition] [LIMIT number] [OFFSET number]",
			["INSERT"] = "INSERT INTO table_name(column1, column2 ...) VALUES(value1, value2 ...)",
			["UPDATE"] = "UPDATE table_name SET column1=value1, column2=value2 ... WHERE [condition]",
			["DELETE"] = "DELETE FROM table_name WHERE [condition]",
			["ORDER BY"] = "SELECT column1, column2 ... FROM table_name WHERE [condition] ORDER BY column1, column2 ... [ASC|DESC]",
			["GROUP BY"] = "SELECT column_name FROM table_name WHERE [condition] GROUP BY column_name [HAVING condition] [ORDER BY column_name] [ASC|DESC]",
			["JOIN"] = "SELECT table1.column1, table2.column2 ... \nFROM table_name1 table1 [INNER|LEFT|RIGHT|CROSS] JOIN table_name2 table2 \nON table1.column1=table2.column2...",
			["UNION"] = "SELECT column_name1, column_name2 ... FROM table_name1 [WHERE condition] \nUNION \nSELECT column_name3, column_name4 ... FROM table_name2 [WHERE condition]",
			["CREATE TABLE"] = "CREATE TABLE table_name (\n  id BIGINT NOT NULL,\n  created_time SECONDDATE NOT NULL,\n  modified_time SECONDDATE NOT NULL,\n  PRIMARY KEY (`id`))",
			["DROP TABLE"] = "DROP TABLE table_name",
			["ADD COLUMN"] = "ALTER TABLE table_name ADD (column_name datatype)",
			["DELETE COLUMN"] = "ALTER TABLE table_name DROP (column_name)",
			["CREATE INDEX"] = "CREATE INDEX index_name ON table_name (column_name)",
			["SHOW INDEXES"] = "SELECT INDEX_NAME FROM INDEXES WHERE SCHEMA_NAME = schema_name AND TABLE_NAME = table_name"
		};

		/// <summary>
		/// Returns null rather than an empty list.
		/// </summary>
		public List<string> GetDefaultValueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
		{
			return null;
		}

		/// <summary>
		/// Adds one name per row that CONSTRAINTS returns for the key. Each row also carries a
		/// COLUMN_NAME, so a key spanning several columns can repeat the same constraint name. A
		/// null result gives an empty list.
		/// </summary>
		public List<string> GetPrimaryKeyConstrainNameOnTable(string schema, string tableName)
		{
			schema = EnsureTableSchema(schema);
			DataRowCollection rows = (GetAllSpecificConstraint(HanaConstraintType.PrimaryKey, schema, tableName)?.Rows);
			List<string> list = new List<string>();
			if (rows != null)
			{
				foreach (DataRow item in rows)
				{
					list.Add(item["CONSTRAINT_NAME"].ToString());
				}
			}
			return list;
		}

		/// <summary>
		/// Reads the provider's foreign-key metadata collection for the whole connection, with no
		/// schema filter. It renames its columns to the names ConvertToDbRelationInfo reads and
		/// adds an empty FK_NAME_SCHEMA column.
		/// </summary>
		public override List<FgcRelationInfo> GetRelationTable()
		{
			DataTable dataTable = _connection.GetSchema(HanaMetaDataCollectionNames.ForeignKeys);
			dataTable.Columns.Add("FK_NAME_SCHEMA", typeof(string));
			dataTable.Columns["REFERENCED_COLUMN_NAME"].ColumnName = "PKColumn";
			dataTable.Columns["REFERENCED_TABLE_NAME"].ColumnName = "PKTable";
			dataTable.Columns["REFERENCED_SCHEMA_NAME"].ColumnName = "PK_TABLE_SCHEMA";
			dataTable.Columns["COLUMN_NAME"].ColumnName = "FKColumn";
			dataTable.Columns["TABLE_NAME"].ColumnName = "FKTable";
			dataTable.Columns["TABLE_SCHEMA"].ColumnName = "FK_TABLE_SCHEMA";
			dataTable.Columns["CONSTRAINT_NAME"].ColumnName = "ConstraintName";
			return ConvertToDbRelationInfo(dataTable);
		}

		/// <summary>
		/// The columnInfo argument is ignored; the provider infers the parameter type from the
		/// value.
		/// </summary>
		public override DbParameter CreateDBDbParameter(string name, object value, ColumnInfo columnInfo)
		{
			return new HanaParameter(name, value);
		}

		/// <summary>
		/// The base DataTable comes from a zero-row SELECT, which gives the provider's column
		/// types. The later steps query constraints, defaults and sequences by table name, so
		/// TableName must be set before they run.
		/// </summary>
		public override DataTable GetTableDefine(string tableSchema, string tableName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			DataTable validColumn = GetValidColumn(tableSchema, tableName);
			DataTable tableBaseSchema = GetTableBaseSchema(tableSchema, tableName, validColumn);
			// The zero-row SELECT leaves its own table name, and AddPrimaryKey, AddUnique,
			// AddDefaultValueAndColumnType and AddAutoIncrement all read schema.TableName.
			tableBaseSchema.TableName = tableName;
			AddRequired(tableBaseSchema, validColumn);
			AddPrimaryKey(tableBaseSchema, tableSchema);
			AddUnique(tableBaseSchema, tableSchema);
			AddDefaultValueAndColumnType(tableBaseSchema, tableSchema);
			AddAutoIncrement(tableBaseSchema, tableSchema);
			return tableBaseSchema;
		}

		/// <summary>
		/// Reads TABLE_COLUMNS when a table of that name exists and VIEW_COLUMNS otherwise, so the
		/// same code serves views. A name that is neither gives an empty result, and the caller
		/// then selects "*". Rows come back in COLUMN_ID order with COLUMN_NAME and IS_NULLABLE.
		/// </summary>
		private DataTable GetValidColumn(string tableSchema, string tableName)
		{
			bool flag = IsTableExist(tableSchema, tableName);
			string text = (flag ? "TABLE_COLUMNS" : "VIEW_COLUMNS");
			string text2 = (flag ? "TABLE_NAME" : "VIEW_NAME");
			string text3 = "";
			List<HanaParameter> list = new List<HanaParameter>();
			if (!string.IsNullOrEmpty(tableSchema))
			{
				text3 += " AND SCHEMA_NAME = :p1 ";
				list.Add(new HanaParameter(":p1", tableSchema));
			}
			if (!string.IsNullOrEmpty(tableName))
			{
				text3 = text3 + " AND " + text2 + " = :p2 ";
				list.Add(new HanaParameter(":p2", tableName));
			}
			string text4 = $"SELECT COLUMN_NAME, IS_NULLABLE FROM SYS.{text} WHERE {DATATYPEFILTERCLAUSE} {text3} ORDER BY COLUMN_ID";
			return FillData(text4, null, list);
		}

		/// <summary>
		/// LIMIT 0 returns no rows but still yields typed DataColumns for the selected columns,
		/// which is all GetTableDefine needs.
		/// </summary>
		private DataTable GetTableBaseSchema(string tableSchema, string tableName, DataTable supportColumn)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			string sql = $"SELECT {GetValidColumnSql(supportColumn)} FROM {HanaDbUtilities.Instance.GetWrapperFullName(tableName, tableSchema)} LIMIT 0";
			return FillData(sql);
		}

		/// <summary>
		/// Example: rows ID and NAME give GetObjectNameWithSeparator("ID") + "," +
		/// GetObjectNameWithSeparator("NAME"). With no rows, or no COLUMN_NAME column, the result
		/// is "*", and then the ARRAY filter no longer narrows the select.
		/// </summary>
		private string GetValidColumnSql(DataTable dt)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("COLUMN_NAME"))
			{
				foreach (DataRow row in dt.Rows)
				{
					stringBuilder.Append(HanaDbUtilities.Instance.GetObjectNameWithSeparator(row["COLUMN_NAME"].ToString()));
					stringBuilder.Append(",");
				}
			}
			else
			{
				stringBuilder.Append("*");
			}
			// Removes only the final separator; the "*" case has none.
			return stringBuilder.ToString().TrimEnd(',');
		}

		/// <summary>
		/// A column becomes required only when a metadata row has the exact same name
		/// (case-sensitive) and IS_NULLABLE is exactly "FALSE". Every other column keeps the
		/// AllowDBNull value the zero-row select gave it.
		/// </summary>
		private void AddRequired(DataTable schema, DataTable supportColumn)
		{
			foreach (DataColumn column in schema.Columns)
			{
				if (supportColumn.AsEnumerable().Any((DataRow row) => column.ColumnName == row.Field<string>("COLUMN_NAME") && "FALSE" == row.Field<string>("IS_NULLABLE")))
				{
					column.AllowDBNull = false;
				}
			}
		}

		/// <summary>
		/// First collects columns named in primary-key constraint rows, compared
		/// case-insensitively. It then appends any key columns the DataTable already had that are
		/// not yet listed, so the result is the union with constraint columns first. With no
		/// constraint rows, the existing key is kept unchanged.
		/// </summary>
		private void AddPrimaryKey(DataTable schema, string tableSchema)
		{
			DataTable allSpecificConstraint = GetAllSpecificConstraint(HanaConstraintType.PrimaryKey, tableSchema, schema.TableName);
			List<DataColumn> list = new List<DataColumn>();
			List<string> list2 = allSpecificConstraint.AsEnumerable().Select((DataRow a) => a.Field<string>("COLUMN_NAME")).ToList();
			foreach (DataColumn column in schema.Columns)
			{
				if (list2.Any((string a) => column.ColumnName.ToUpper() == a.ToUpper()))
				{
					list.Add(column);
				}
			}
			DataColumn[] primaryKey = schema.PrimaryKey;
			foreach (DataColumn column2 in primaryKey)
			{
				if (!list.Any((DataColumn a) => a.ColumnName == column2.ColumnName))
				{
					list.Add(column2);
				}
			}
			schema.PrimaryKey = list.ToArray();
		}

		/// <summary>
		/// The switch picks primary-key rows, unique-key rows, or every constraint row for any
		/// other type. Example: Unique with schema S and table T gives "... WHERE IS_UNIQUE_KEY =
		/// 'TRUE'  AND SCHEMA_NAME = :p1 AND TABLE_NAME = :p2". The result has one row per
		/// constrained column.
		/// </summary>
		private DataTable GetAllSpecificConstraint(HanaConstraintType constraintType, string tableSchema, string tableName, string columnName = null)
		{
			string text = "";
			List<HanaParameter> list = new List<HanaParameter>();
			if (!string.IsNullOrEmpty(tableSchema))
			{
				text += " AND SCHEMA_NAME = :p1";
				list.Add(new HanaParameter(":p1", tableSchema));
			}
			if (!string.IsNullOrEmpty(tableName))
			{
				text += " AND TABLE_NAME = :p2";
				list.Add(new HanaParameter(":p2", tableName));
			}
			if (!string.IsNullOrEmpty(columnName))
			{
				text += " AND COLUMN_NAME = :p3";
				list.Add(new HanaParameter(":p3", columnName));
			}
			string sql = constraintType switch
			{
				HanaConstraintType.PrimaryKey => "SELECT COLUMN_NAME, CONSTRAINT_NAME, TABLE_NAME FROM SYS.CONSTRAINTS WHERE IS_PRIMARY_KEY = 'TRUE' " + text, 
				HanaConstraintType.Unique => "SELECT COLUMN_NAME, CONSTRAINT_NAME, TABLE_NAME FROM SYS.CONSTRAINTS WHERE IS_UNIQUE_KEY = 'TRUE' " + text, 
				_ => "SELECT COLUMN_NAME, CONSTRAINT_NAME, TABLE_NAME FROM SYS.CONSTRAINTS WHERE 1=1 " + text, 
			};
			return FillData(sql, null, list);
		}

		/// <summary>
		/// Sets the ForguncyUnique extended property to "true" when a unique-constraint row names
		/// the column (case-insensitive) or when the DataColumn is already Unique. Other columns
		/// get no property at all rather than "false".
		/// </summary>
		private void AddUnique(DataTable schema, string tableSchema)
		{
			DataTable allSpecificConstraint = GetAllSpecificConstraint(HanaConstraintType.Unique, tableSchema, schema.TableName);
			foreach (DataColumn column in schema.Columns)
			{
				if (allSpecificConstraint.AsEnumerable().Any((DataRow row) => row.Field<string>("COLUMN_NAME")?.ToUpper() == column.ColumnName.ToUpper()))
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
		/// Runs one query for all columns of the table. CHARACTER_LENGTH starts as an empty-string
		/// placeholder that AddColumnType fills per row. Columns that match no row by exact name,
		/// such as view columns with no TABLE_COLUMNS entry, get neither a default nor a DB type.
		/// </summary>
		private void AddDefaultValueAndColumnType(DataTable schema, string tableSchema)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			string sql = "SELECT DATA_TYPE_NAME AS DATA_TYPE, SCALE AS NUMERIC_SCALE, '' AS CHARACTER_LENGTH, LENGTH, DEFAULT_VALUE, COLUMN_NAME FROM SYS.TABLE_COLUMNS WHERE TABLE_NAME = :p1 AND SCHEMA_NAME = :p2";
			List<DbParameter> list = new List<DbParameter>();
			list.Add(new HanaParameter(":p1", schema.TableName));
			list.Add(new HanaParameter(":p2", tableSchema));
			DataTable dataTable = FillData(sql, null, list);
			foreach (DataColumn column in schema.Columns)
			{
				DataRow dataRow = dataTable.AsEnumerable().FirstOrDefault((DataRow r) => r.Field<string>("COLUMN_NAME") == column.ColumnName);
				if (dataRow != null)
				{
					AddDefaultValue(column, dataRow["DEFAULT_VALUE"]);
					AddColumnType(column, dataRow);
				}
			}
		}

		/// <summary>
		/// Skips defaults that HanaDbUtilities recognizes as a current-timestamp expression. Any
		/// other value, including null or DBNull since they are not strings, is stored raw in
		/// ExtendedProperties before conversion. So if SuperConverter throws, the raw value stays
		/// recorded and the failure is only logged.
		/// </summary>
		private void AddDefaultValue(DataColumn column, object value)
		{
			try
			{
				if (!(value is string text) || !new HanaDbUtilities().IsCurrentTimeStampDefaultValue(text))
				{
					column.ExtendedProperties["LinkedDBColumnDefaultValue"] = value;
					column.DefaultValue = SuperConverter.Convert(value, column.DataType);
				}
			}
			catch (Exception ex)
			{
				Logger.Exception(ex, "AddDefaultValue", LogLevel.Warning);
			}
		}

		/// <summary>
		/// For VARCHAR, NVARCHAR, SHORTTEXT and ALPHANUM, LENGTH is copied into CHARACTER_LENGTH;
		/// other types keep the empty placeholder. For example, NVARCHAR with LENGTH 100 yields
		/// CHARACTER_LENGTH 100, and DECIMAL yields "". The row is changed in place and then handed
		/// to SetColumnDBType.
		/// </summary>
		private void AddColumnType(DataColumn column, DataRow dr)
		{
			object obj = dr["DATA_TYPE"];
			if (obj != null && obj != DBNull.Value)
			{
				if (obj.ToString() == "VARCHAR" || obj.ToString() == "NVARCHAR" || obj.ToString() == "SHORTTEXT" || obj.ToString() == "ALPHANUM")
				{
					dr["CHARACTER_LENGTH"] = dr["LENGTH"];
				}
				// A copied length of 0 is blanked, so SetColumnDBType sees "" instead of "0".
				if (dr["CHARACTER_LENGTH"]?.ToString() == "0")
				{
					dr["CHARACTER_LENGTH"] = "";
				}
			}
			column.SetColumnDBType(dr);
		}

		/// <summary>
		/// This is the same list object as _unSupportGroupByTypes, so the order-by and group-by
		/// rules always agree, and editing one changes both.
		/// </summary>
		private List<string> _unSortableTypes => _unSupportGroupByTypes;

		private readonly List<string> _unSupportGroupByTypes = new List<string> { "CLOB", "NCLOB", "TEXT", "VARBINARY", "BLOB", "ST_GEOMETRY", "ST_POINT" };

		/// <summary>
		/// Uppercases before the lookup, so "nclob" counts as unsupported. A type string with a
		/// suffix such as "NVARCHAR(10)" is not in the list and counts as supported.
		/// </summary>
		public bool IsColumnSupportGroupBy(string columnType)
		{
			return !_unSupportGroupByTypes.Contains(columnType.ToUpper());
		}

		public bool IsColumnSupportOrderBy(string columnType)
		{
			return !_unSortableTypes.Contains(columnType.ToUpper());
		}

		/// <summary>
		/// Joins the table's columns to SEQUENCES where the sequence name contains the column's
		/// COLUMN_ID. For example, COLUMN_ID 12345 builds the LIKE pattern '%12345%'. The join has
		/// no schema condition, so the match rests on the name pattern alone. Matched columns get
		/// AutoIncrement with seed START_NUMBER and step INCREMENT_BY.
		/// </summary>
		private void AddAutoIncrement(DataTable schema, string tableSchema)
		{
			string text = "CONCAT(CONCAT('%', A.COLUMN_ID), '%')";
			string text2 = "WHERE SCHEMA_NAME = :p1 AND TABLE_NAME = :p2";
			string sql = $"SELECT A.COLUMN_NAME, B.START_NUMBER, B.INCREMENT_BY FROM " + $"(SELECT COLUMN_ID, COLUMN_NAME FROM SYS.TABLE_COLUMNS {text2}) AS A " + $"INNER JOIN SEQUENCES AS B ON B.SEQUENCE_NAME Like {text}";
			List<HanaParameter> list = new List<HanaParameter>();
			list.Add(new HanaParameter(":p1", tableSchema));
			list.Add(new HanaParameter(":p2", schema.TableName));
			DataTable dataTable = FillData(sql, null, list);
			if (dataTable != null)
			{
				foreach (DataRow row in dataTable.Rows)
				{
					// START_NUMBER and INCREMENT_BY are parsed as long; a value that is not an
					// integer string throws here and fails the whole GetTableDefine call.
					long startNum = long.Parse(row["START_NUMBER"].ToString());
					long increaseNum = long.Parse(row["INCREMENT_BY"].ToString());
					string columnName = row["COLUMN_NAME"].ToString();
					DataColumn dataColumn = schema.Columns.OfType<DataColumn>().FirstOrDefault((DataColumn c) => c.ColumnName == columnName);
					// A column absent from the definition, such as an ARRAY column, is skipped.
					// When several sequences match one column, the last row processed sets the
					// seed and step.
					if (dataColumn != null)
					{
						dataColumn.AutoIncrement = true;
						dataColumn.AutoIncrementSeed = startNum;
						dataColumn.AutoIncrementStep = increaseNum;
					}
				}
			}
		}

		/// <summary>
		/// Resolves the schema, then returns one constraint name per unique-constraint row on that
		/// column; with none, the list is empty.
		/// </summary>
		public List<string> GetUniqueConstrainNameOnColumn(string tableSchema, string tableName, string columnName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			List<string> list = new List<string>();
			foreach (DataRow row in GetAllSpecificConstraint(HanaConstraintType.Unique, tableSchema, tableName, columnName).Rows)
			{
				list.Add(row["CONSTRAINT_NAME"].ToString());
			}
			return list;
		}

		/// <summary>
		/// The position argument is not used: the column is added exactly as AddColumn would add
		/// it, at the end.
		/// </summary>
		public void InsertColumn(string tableSchema, string tableName, DataColumn column, int position)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			AddColumn(tableSchema, tableName, column);
		}

		/// <summary>
		/// Builds the full table definition just to test the name, so it works for views too but
		/// costs the same queries as GetTableDefine.
		/// </summary>
		public override bool IsColumnExist(string tableSchema, string tableName, string columnName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			return GetTableDefine(tableSchema, tableName).Columns.Contains(columnName);
		}

		/// <summary>
		/// Counts matching rows from GetAllTables, so a table in one of the excluded schemas
		/// reports false.
		/// </summary>
		public override bool IsTableExist(string tableSchema, string tableName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			DataTable allTables = GetAllTables(tableSchema, tableName);
			if (allTables != null)
			{
				return allTables.Rows.Count > 0;
			}
			return false;
		}

		public bool IsViewExist(string tableSchema, string viewName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			DataTable allViews = GetAllViews(tableSchema, viewName);
			if (allViews != null)
			{
				return allViews.Rows.Count > 0;
			}
			return false;
		}

		/// <summary>
		/// Chooses the statement by update type. Default drops the default when newValue is empty
		/// and sets it otherwise. Unique true adds a unique constraint, and Unique false drops the
		/// first existing one if there is any. Require passes the bool to the builder. Any other
		/// type builds nothing, yet the cache is still refreshed and newValue is returned
		/// unchanged.
		/// </summary>
		public object UpdateColumn(string tableSchema, string tableName, string columnName, ColumnUpdateType type, object newValue)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			DataColumn dataColumn = GetDataColumn(tableSchema, tableName, columnName);
			string text = "";
			switch (type)
			{
			case ColumnUpdateType.Default:
				if (newValue.IsEmpty())
				{
					text = AlterTableColumnSqlBuilder.GetDropColumnDefaultSql(tableSchema, tableName, columnName, dataColumn);
				}
				else
				{
					text = AlterTableColumnSqlBuilder.GetAddColumnDefaultSql(tableSchema, tableName, columnName, newValue, dataColumn);
				}
				break;
			case ColumnUpdateType.Unique:
				// A newValue that is not a bool leaves the statement empty, so nothing runs.
				if (newValue is bool)
				{
					bool flag = (bool)newValue;
					// The lookup runs even when adding; only the first unique constraint found on
					// the column is dropped.
					UniqueColumn uniqeColumn = GetUniqeColumn(tableSchema, tableName, columnName);
					if (flag)
					{
						text = AlterTableColumnSqlBuilder.GetAddColumnUniqueSql(tableSchema, tableName, columnName, dataColumn);
					}
					else if (uniqeColumn != null)
					{
						text = AlterTableColumnSqlBuilder.GetDropConstraintSql(tableSchema, tableName, uniqeColumn.Constraint_Name);
					}
				}
				break;
			case ColumnUpdateType.Require:
				if (newValue is bool)
				{
					// The bool goes straight through as the builder's isNullAble argument;
					// GetAlterColumnRequireSql decides what it means.
					bool isNullAble = (bool)newValue;
					text = AlterTableColumnSqlBuilder.GetAlterColumnRequireSql(tableSchema, tableName, columnName, isNullAble, dataColumn);
				}
				break;
			}
			if (!string.IsNullOrEmpty(text))
			{
				ExecuteNonQueryCommand(text);
			}
			UpdateTableSchemaCache(tableName, tableSchema);
			return newValue;
		}

		/// <summary>
		/// Returns only the first unique-constraint row for the column, or null when there is none.
		/// </summary>
		private UniqueColumn GetUniqeColumn(string tableSchema, string tableName, string columnName)
		{
			DataTable allSpecificConstraint = GetAllSpecificConstraint(HanaConstraintType.Unique, tableSchema, tableName, columnName);
			if (allSpecificConstraint.Rows.Count > 0)
			{
				DataRow dataRow = allSpecificConstraint.Rows[0];
				return new UniqueColumn
				{
					Colums_Name = dataRow["COLUMN_NAME"].ToString(),
					Constraint_Name = dataRow["CONSTRAINT_NAME"].ToString()
				};
			}
			return null;
		}

		public override DbConnection CreateConnection(string connectionStr)
		{
			return new HanaConnection(connectionStr);
		}

		/// <summary>
		/// Example: column, table and schema parameters named :c, :t and :s give "SELECT
		/// DATA_TYPE_NAME AS DATA_TYPE FROM SYS.TABLE_COLUMNS WHERE COLUMN_NAME = :c AND TABLE_NAME
		/// = :t AND SCHEMA_NAME = :s". Without a column parameter, every column's type is selected
		/// together with COLUMN_NAME. The schema parameter is always dereferenced.
		/// </summary>
		protected override string GetSqlDataTypeSql(DbParameter tableNameParameter, DbParameter columnNameParameter, DbParameter tableSchemaParameter)
		{
			string text = ((columnNameParameter == null) ? $"SELECT DATA_TYPE_NAME AS DATA_TYPE, COLUMN_NAME FROM SYS.TABLE_COLUMNS WHERE TABLE_NAME = {tableNameParameter.ParameterName}" : $"SELECT DATA_TYPE_NAME AS DATA_TYPE FROM SYS.TABLE_COLUMNS WHERE COLUMN_NAME = {columnNameParameter.ParameterName} AND TABLE_NAME = {tableNameParameter.ParameterName}");
			string text2 = $" AND SCHEMA_NAME = {tableSchemaParameter.ParameterName}";
			return text + text2;
		}

		/// <summary>
		/// The rowVersionDataType argument is not used; the name comes from the cache in
		/// DataAccessUtilities for this connection string and wrapper type.
		/// </summary>
		public override string GetTableRowVersionColumn(string tableName, string tableSchema, string rowVersionDataType = "timestamp")
		{
			return DataAccessUtilities.GetCachedUserRowVersionColumnName(tableName, tableSchema, base.ConnectionString, base.DatabaseWrapperType);
		}

		/// <summary>
		/// Finds the columns to read back for the table and passes them to the base
		/// ReturningValues.
		/// </summary>
		protected Dictionary<string, object> GetRowResultAfterModify(string tableSchema, DataTable table)
		{
			List<DataColumn> queryColumns = DataAccessUtilities.GetQueryColumns(table, tableSchema, base.ConnectionString, base.DatabaseWrapperType);
			return ReturningValues(tableSchema, table.TableName, queryColumns);
		}

		public override async Task<Dictionary<string, object>> InsertRowAsync(DataRow row, string tableSchema, bool getJustInsertedRow, List<string> queryColumnsList, Dictionary<string, FgcAutoGenreatedIDInfo> autoGenreatedIDInfos)
		{
			AutoIDGeneratorContext.CreateIAutoIDGenerator().UpdateDataRowWithAutoGeneratedID(row.Table.TableName, tableSchema, row, autoGenreatedIDInfos);
			await InsertRowsAsync(new List<DataRow> { row }, tableSchema);
			if (getJustInsertedRow)
			{
				return GetRowResultAfterModify(tableSchema, row.Table);
			}
			return null;
		}

		public override async Task InsertRowAsync(string tableSchema, string tableName, Dictionary<string, object> rowValue, Dictionary<string, string> typeDic)
		{
			await InsertRowInternalAsync(tableSchema, tableName, rowValue, typeDic);
		}

		/// <summary>
		/// A null dictionary is a no-op. The row-version column and, by default, every ALWAYS AS
		/// IDENTITY column are removed from the caller's dictionary, so the insert never supplies
		/// values for them. The batch path passes false because it already removed them once for
		/// all rows.
		/// </summary>
		private async Task InsertRowInternalAsync(string tableSchema, string tableName, Dictionary<string, object> rowValue, Dictionary<string, string> typeDic, bool removeAlwaysIdentity = true)
		{
			if (rowValue == null)
			{
				return;
			}
			tableSchema = EnsureTableSchema(tableSchema);
			RemoveRowVersionColumn(rowValue);
			if (removeAlwaysIdentity)
			{
				foreach (var item in GetGenerationColumns(tableSchema, tableName).Where<(string, string)>(((string Item1, string Item2) x) => x.Item2 == "ALWAYS AS IDENTITY"))
				{
					string item2 = item.Item1;
					rowValue.Remove(item2);
				}
			}
			using HanaCommand command = CreateCommand() as HanaCommand;
			try
			{
				InsertValuesSqlBuilder insertValuesSqlBuilder = new InsertValuesSqlBuilder(tableSchema, tableName, rowValue);
				command.CommandText = insertValuesSqlBuilder.GetInsertValuesSqlBuilder();
				insertValuesSqlBuilder.GetInsertValuesParameters(command.Parameters, typeDic);
				await command.ForguncyExecuteScalarAsync(base.Logs);
				// Uses the cached table schema, and only the first auto-increment column found.
				// When one exists, the new ID is read back as the column's MAX value; with no such
				// column, LastInsertId keeps its earlier value.
				DataColumn dataColumn = GetDataTableSchema(tableName, tableSchema).Columns.OfType<DataColumn>().FirstOrDefault((DataColumn c) => c.AutoIncrement);
				if (dataColumn != null)
				{
					command.CommandText = GetInsertRowIdSql(tableSchema, tableName, dataColumn.ColumnName);
					// The MAX query takes no parameters, so the insert's parameters are cleared
					// before the command is reused.
					command.Parameters.Clear();
					// For example, if the column's maximum is now 42, LastInsertId becomes 42; a
					// null or non-numeric result fails TryParse and stores 0.
					long.TryParse((await command.ForguncyExecuteScalarAsync(base.Logs))?.ToString(), out var result);
					base.LastInsertId = result;
				}
				// Records the dictionary as inserted, after the row-version and identity columns
				// were removed.
				base.LastInsertValues = rowValue;
			}
			catch (Exception exception)
			{
				// Logs the failing SQL text and rethrows the original exception.
				GrapeCity.Forguncy.Log.Logger.Exception(exception, command.CommandText, "InsertRowInternalAsync");
				throw;
			}
		}

		/// <summary>
		/// Example: schema S, table T and column ID give "SELECT MAX(&lt;wrapped ID&gt;) FROM
		/// &lt;wrapped S.T&gt;;", where the wrapping comes from GetWrapperFullName.
		/// </summary>
		private string GetInsertRowIdSql(string schema, string tableName, string columnName)
		{
			schema = EnsureTableSchema(schema);
			string wrapperFullName = GetDBUtilities().GetWrapperFullName(tableName, schema);
			columnName = GetDBUtilities().GetWrapperFullName(columnName, null);
			return $"SELECT MAX({columnName}) FROM {wrapperFullName};";
		}

		/// <summary>
		/// An empty list returns at once. The table name is taken from the first row, so all rows
		/// must belong to the same table. For each row, only columns in the cached schema that are
		/// neither AutoIncrement nor ReadOnly are copied; a column the row lacks throws, is logged,
		/// and is left out of that row. No transaction is opened here.
		/// </summary>
		public override async Task InsertRowsAsync(List<DataRow> rows, string tableSchema, Action<int> reportProgress = null)
		{
			if (rows.Count == 0)
			{
				return;
			}
			tableSchema = EnsureTableSchema(tableSchema);
			string tableName = rows[0].Table.TableName;
			DataTable dataTableSchema = GetDataTableSchema(tableName, tableSchema);
			List<Dictionary<string, object>> rowValues = new List<Dictionary<string, object>>();
			foreach (DataRow row in rows)
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach (DataColumn column in dataTableSchema.Columns)
				{
					if (!column.AutoIncrement && !column.ReadOnly)
					{
						try
						{
							dictionary[column.ColumnName] = row[column.ColumnName];
						}
						catch (Exception exception)
						{
							Logger.Exception(exception, null, LogLevel.Warning);
						}
					}
				}
				rowValues.Add(dictionary);
			}
			Dictionary<string, string> typeDic = GetColumnTypeDefineDic(tableName, tableSchema);
			// With both flags true, only ALWAYS AS IDENTITY columns are stripped before the rows
			// are inserted.
			await InsertRowsWithProgressAsync(tableSchema, tableName, rowValues, typeDic, reportProgress, isSwitchIdentitySetting: true, isIdentityInsertOn: true);
		}

		/// <summary>
		/// Wraps the batch in a transaction. A failure is not thrown to the caller but returned as
		/// the exception message, while success returns null.
		/// </summary>
		protected override async Task<string> InsertRowsAsync(string tableSchema, string tableName, List<Dictionary<string, object>> rowValues, Dictionary<string, string> typeDic, bool isSwitchIdentitySetting = false, bool isIdentityInsertOn = true)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			return await ExecuteInsertRowsInTransaction(tableSchema, tableName, rowValues, typeDic, null, isSwitchIdentitySetting, isIdentityInsertOn);
		}

		/// <summary>
		/// When isSwitchIdentitySetting is true, generated columns are removed from every row
		/// dictionary once: only ALWAYS AS IDENTITY columns if isIdentityInsertOn is true, or every
		/// column with any generation type if it is false. Rows are then inserted one at a time in
		/// list order, and the result is always null.
		/// </summary>
		private async Task<string> InsertRowsWithProgressAsync(string tableSchema, string tableName, List<Dictionary<string, object>> rowValues, Dictionary<string, string> typeDic, Action<int> reportProgress = null, bool isSwitchIdentitySetting = false, bool isIdentityInsertOn = true)
		{
			if (isSwitchIdentitySetting)
			{
				// The generation metadata is queried once for the whole batch rather than once per
				// row.
				foreach (var item in (isIdentityInsertOn ? GetGenerationColumns(tableSchema, tableName).Where(((string Item1, string Item2) x) => x.Item2 == "ALWAYS AS IDENTITY") : GetGenerationColumns(tableSchema, tableName)))
				{
					string columnName = item.Item1;
					rowValues.ForEach(delegate (Dictionary<string, object> rowValue)
					{
						rowValue.Remove(columnName);
					});
				}
			}
			int progress = 0;
			foreach (Dictionary<string, object> rowValue in rowValues)
			{
				// Progress is reported, as a whole percentage of the rows done, before the 1st,
				// 1001st, 2001st and later rows, counting from zero, and only when a callback was given.
				if (progress % 1000 == 0 && reportProgress != null)
				{
					// Example with 2500 rows: it reports 0 before row 0, 1000*100/2500 = 40 before
					// row 1000, and 80 before row 2000. Integer division truncates, and 100 is
					// never reported.
					reportProgress(progress * 100 / rowValues.Count);
				}
				// Identity columns were already handled above according to the flags, so the
				// per-row removal is turned off to keep the caller's choice.
				await InsertRowInternalAsync(tableSchema, tableName, rowValue, typeDic, removeAlwaysIdentity: false);
				progress++;
			}
			return null;
		}

		/// <summary>
		/// Opens a transaction on the shared connection, so every command created during the batch
		/// is enlisted. On any exception it logs, rolls back, and returns the message instead of
		/// rethrowing.
		/// </summary>
		private async Task<string> ExecuteInsertRowsInTransaction(string tableSchema, string tableName, List<Dictionary<string, object>> rowValues, Dictionary<string, string> typeDic, Action<int> reportProgress = null, bool isSwitchIdentitySetting = false, bool isIdentityInsertOn = true)
		{
			BeginTransaction();
			try
			{
				string result = await InsertRowsWithProgressAsync(tableSchema, tableName, rowValues, typeDic, reportProgress, isSwitchIdentitySetting, isIdentityInsertOn);
				CommitTransaction();
				return result;
			}
			catch (Exception ex)
			{
				Logger.Exception(ex, null, LogLevel.Warning);
				RollbackTransaction();
				return ex.Message;
			}
		}

		/// <summary>
		/// Removes the row-version column from the new values before the base update, so that
		/// column is never written.
		/// </summary>
		public override async Task<int> UpdateRowAsync(DataTable dataTable, Dictionary<string, object> newValues, List<Dictionary<string, object>> queryInfo, string tableSchema = null)
		{
			RemoveRowVersionColumn(newValues);
			return await base.UpdateRowAsync(dataTable, newValues, queryInfo, tableSchema);
		}

		/// <summary>
		/// Does nothing; identity handling happens by removing generated columns from the row
		/// dictionaries on insert.
		/// </summary>
		public override void SwitchIdentityInsertSetting(bool Open, string tableSchema, string tableName, List<string> columnNames = null)
		{
		}

		/// <summary>
		/// Joins every non-blank DEFINITION row for the procedure, one line each, and trims the
		/// result; an unknown procedure gives an empty string.
		/// </summary>
		public string GetStoredProcedureCreateSql(string tableSchema, string storedProcedureName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			List<HanaParameter> list = new List<HanaParameter>();
			string sql = "SELECT DEFINITION FROM PROCEDURES WHERE PROCEDURE_NAME = :p0 AND SCHEMA_NAME = :p1 ";
			list.Add(new HanaParameter(":p0", storedProcedureName));
			list.Add(new HanaParameter(":p1", tableSchema));
			DataTable dataTable = FillData(sql, null, list);
			StringBuilder stringBuilder = new StringBuilder();
			foreach (DataRow row in dataTable.Rows)
			{
				string text = row["DEFINITION"].ToString();
				if (!string.IsNullOrEmpty(text.Trim()))
				{
					stringBuilder.AppendLine(text);
				}
			}
			return stringBuilder.ToString().Trim();
		}

		/// <summary>
		/// The query yields one row per parameter, or one row with null parameter fields for a
		/// procedure without parameters, so rows are grouped into one info object per SpecificName.
		/// EnsureTableSchema makes the schema non-empty, so the query is always limited to one
		/// schema.
		/// </summary>
		public List<FgcStoredProcedureInfo> GetStoredProcedureInfos(string tableSchema = "")
		{
			tableSchema = EnsureTableSchema(tableSchema);
			List<DbParameter> parameters = new List<DbParameter>();
			string storeProcedureInfosSQLFromRoutines = GetStoreProcedureInfosSQLFromRoutines(tableSchema, parameters);
			DataTable dataTable = FillData(storeProcedureInfosSQLFromRoutines, null, parameters);
			List<FgcStoredProcedureInfo> list = new List<FgcStoredProcedureInfo>();
			foreach (DataRow row in dataTable.Rows)
			{
				string text = row["Name"]?.ToString();
				string text2 = row["oSchema"]?.ToString();
				string specificName = row["SpecificName"]?.ToString();
				string wrapperFullName = HanaDbUtilities.Instance.GetWrapperFullName(text, text2);
				string text3 = row["ParName"]?.ToString();
				string text4 = row["Sequence"]?.ToString();
				string text5 = row["pType"]?.ToString();
				string text6 = row["DataType"]?.ToString();
				// Rows are skipped only when the qualified name comes back empty.
				if (!string.IsNullOrEmpty(wrapperFullName))
				{
					FgcStoredProcedureInfo fgcStoredProcedureInfo = list.FirstOrDefault((FgcStoredProcedureInfo a) => a.SpecificName == specificName);
					if (fgcStoredProcedureInfo == null)
					{
						fgcStoredProcedureInfo = new FgcStoredProcedureInfo
						{
							Name = row["Name"]?.ToString(),
							Schema = row["oSchema"]?.ToString(),
							NameWithSchema = wrapperFullName,
							SpecificName = specificName,
							Parameters = new List<FgcParameterInfo>()
						};
						list.Add(fgcStoredProcedureInfo);
					}
					// A row from a procedure with no parameters adds the procedure but no
					// parameter entry.
					if (!string.IsNullOrEmpty(text3))
					{
						FgcParameterInfo fgcParameterInfo = new FgcParameterInfo();
						fgcParameterInfo.Name = text3;
						if (!string.IsNullOrEmpty(text6))
						{
							fgcParameterInfo.DataType = text6;
						}
						if (!string.IsNullOrEmpty(text4))
						{
							fgcParameterInfo.Sequence = int.Parse(text4);
						}
						// The direction is matched case-insensitively: "in", "out" and "inout" map
						// to the matching ParameterDirection, and any other text becomes
						// ReturnValue.
						if (text5.ToLowerInvariant() == "in")
						{
							fgcParameterInfo.ParDirection = ParameterDirection.Input;
						}
						else if (text5.ToLowerInvariant() == "out")
						{
							fgcParameterInfo.ParDirection = ParameterDirection.Output;
						}
						else if (text5.ToLowerInvariant() == "inout")
						{
							fgcParameterInfo.ParDirection = ParameterDirection.InputOutput;
						}
						else
						{
							fgcParameterInfo.ParDirection = ParameterDirection.ReturnValue;
						}
						fgcStoredProcedureInfo.Parameters.Add(fgcParameterInfo);
					}
					// The list is re-sorted each time a row is processed, so it always ends in
					// ascending POSITION order; a parameter without a position keeps Sequence's
					// default.
					fgcStoredProcedureInfo.Parameters.Sort((FgcParameterInfo a, FgcParameterInfo b) => a.Sequence - b.Sequence);
				}
			}
			// The display name is simply the procedure name, without the schema.
			list.ForEach(delegate (FgcStoredProcedureInfo p)
			{
				p.DisplayName = p.Name;
			});
			return list;
		}

		/// <summary>
		/// With a non-empty schema, the PROCEDURES subquery gains " WHERE SCHEMA_NAME = :p0" and
		/// one parameter is added to the caller's list. The LEFT JOIN on PROCEDURE_OID keeps
		/// procedures that have no parameters.
		/// </summary>
		private string GetStoreProcedureInfosSQLFromRoutines(string tableSchema, List<DbParameter> parameters)
		{
			string text = "";
			if (!string.IsNullOrEmpty(tableSchema))
			{
				text += " WHERE SCHEMA_NAME = :p0";
				parameters.Add(new HanaParameter(":p0", tableSchema));
			}
			return "SELECT A.PROCEDURE_NAME AS Name, A.PROCEDURE_NAME AS SpecificName, A.SCHEMA_NAME AS oSchema, B.PARAMETER_NAME AS ParName, B.POSITION AS Sequence, B.DATA_TYPE_NAME AS DataType, B.PARAMETER_TYPE AS pType FROM (SELECT PROCEDURE_NAME, SCHEMA_NAME, PROCEDURE_OID FROM PROCEDURES " + text + ") AS A LEFT JOIN (SELECT PARAMETER_NAME, POSITION, DATA_TYPE_NAME, PARAMETER_TYPE, PROCEDURE_OID FROM PROCEDURE_PARAMETERS) AS B ON A.PROCEDURE_OID = B.PROCEDURE_OID;";
		}

		/// <summary>
		/// The command runs as a stored procedure with CommandTimeout 0, which ADO.NET treats as no
		/// time limit. Each parameter's DataType text is parsed case-insensitively into HanaDbType,
		/// and if parsing fails dataType keeps the enum's default value. String-typed parameters
		/// get Size 65535 so that output strings have room.
		/// </summary>
		public async Task<IStoredProcedureResult> ExecuteStoredProcedureAsync(string tableSchema, string storedProcedureName, List<FgcStoredProcedureParameter> parList)
		{
			using DbCommand command = CreateCommand();
			try
			{
				storedProcedureName = HanaDbUtilities.Instance.GetWrapperFullName(storedProcedureName, EnsureTableSchema(tableSchema));
				command.CommandType = CommandType.StoredProcedure;
				command.CommandTimeout = 0;
				command.CommandText = storedProcedureName;
				foreach (FgcStoredProcedureParameter par in parList)
				{
					Enum.TryParse<HanaDbType>(par.DataType, ignoreCase: true, out var dataType);
					HanaParameter hanaParameter = new HanaParameter(par.Name, dataType);
					if (hanaParameter.DbType == DbType.String)
					{
						hanaParameter.Size = 65535;
					}
					hanaParameter.Direction = par.Direction;
					hanaParameter.Value = ConvertParameterValue(par.Value, par.Name, (int)dataType);
					command.Parameters.Add(hanaParameter);
				}
				// When the procedure returns no rows, ReadTableAsync returns an int, the as-cast
				// gives null, and an empty DataTable is used.
				DataTable dataTable = await ReadTableAsync(command) as DataTable ?? new DataTable();
				List<FgcStoredProcedureParameter> list = new List<FgcStoredProcedureParameter>();
				// Only parameters that are not plain input are returned: each is cloned and given
				// the value read back from the executed command.
				foreach (FgcStoredProcedureParameter par2 in parList)
				{
					if (par2.Direction != ParameterDirection.Input)
					{
						FgcStoredProcedureParameter fgcStoredProcedureParameter = par2.Clone() as FgcStoredProcedureParameter;
						fgcStoredProcedureParameter.Value = command.Parameters[fgcStoredProcedureParameter.Name].Value;
						list.Add(fgcStoredProcedureParameter);
					}
				}
				return new FgcStoredProcedureResult
				{
					Parameters = list?.ToArray(),
					Result = dataTable
				};
			}
			catch (Exception exception)
			{
				GrapeCity.Forguncy.Log.Logger.Exception(exception, command.CommandText, "ExecuteStoredProcedureAsync");
				throw;
			}
		}

		/// <summary>
		/// Returns (COLUMN_NAME, GENERATION_TYPE) pairs for columns with a non-empty generation
		/// type; the insert paths compare the type with "ALWAYS AS IDENTITY". The SQL always
		/// contains both placeholders, and a parameter is added only for a non-empty argument.
		/// </summary>
		private IEnumerable<(string, string)> GetGenerationColumns(string tableSchema, string tableName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			string sql = "SELECT GENERATION_TYPE, COLUMN_NAME FROM CS_ALL_COLUMNS WHERE SCHEMA_NAME = :p0 AND TABLE_NAME = :p1";
			List<HanaParameter> list = new List<HanaParameter>();
			if (!string.IsNullOrEmpty(tableSchema))
			{
				list.Add(new HanaParameter(":p0", tableSchema));
			}
			if (!string.IsNullOrEmpty(tableName))
			{
				list.Add(new HanaParameter(":p1", tableName));
			}
			DataTable dataTable = FillData(sql, null, list);
			if (dataTable == null)
			{
				return null;
			}
			// The query runs right away into a DataTable, and only the projection is deferred, so
			// enumerating twice does not hit the database again.
			return from row in dataTable.Rows.OfType<DataRow>()
				where !string.IsNullOrEmpty(row["GENERATION_TYPE"]?.ToString())
				select (row["COLUMN_NAME"]?.ToString(), row["GENERATION_TYPE"]?.ToString());
		}

		/// <summary>
		/// The closeFk argument is not used. Without an isolation level the provider default
		/// applies, and any transaction already held in _transaction is replaced by the new one.
		/// </summary>
		public override void BeginTransaction(IsolationLevel? isolationLevel = null, bool closeFk = false)
		{
			if (isolationLevel.HasValue)
			{
				_transaction = _connection.BeginTransaction(isolationLevel.Value);
			}
			else
			{
				_transaction = _connection.BeginTransaction();
			}
		}

		/// <summary>
		/// Does nothing when no transaction is open.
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
		/// Expects a transaction started by BeginTransaction and clears it after rolling back.
		/// </summary>
		public override void RollbackTransaction()
		{
			_transaction.Rollback();
			_transaction = null;
		}

		/// <summary>
		/// A null parameter dictionary passes a null array on. The result is a DataTable when the
		/// statement returns rows and an affected-row count otherwise.
		/// </summary>
		public Task<object> ExecuteSqlAsync(string sqlStatement, IDictionary<string, (object Value, int? DbType)> parameters, int secondTimeout)
		{
			HanaParameter[] parameters2 = parameters?.Select(CreateParameter).ToArray();
			return DoSqlExecutionAsync(sqlStatement, parameters2, secondTimeout);
		}

		/// <summary>
		/// With an explicit type code, the int is cast to HanaDbType and the value goes through the
		/// base ConvertParameterValue. Without one, the provider infers the type from the raw
		/// value.
		/// </summary>
		private HanaParameter CreateParameter(KeyValuePair<string, (object Value, int? DbType)> item)
		{
			if (item.Value.DbType.HasValue)
			{
				HanaParameter hanaParameter = new HanaParameter(item.Key, (HanaDbType)item.Value.DbType.Value);
				hanaParameter.Value = ConvertParameterValue(item.Value.Value, item.Key, item.Value.DbType.Value);
				return hanaParameter;
			}
			return new HanaParameter(item.Key, item.Value.Value);
		}

		/// <summary>
		/// Maps the listed HanaDbType codes to CLR types, e.g. BigInt to long and TimeStamp to
		/// DateTime; any other code falls back to the base mapping.
		/// </summary>
		protected override Type GetDotNetTypeByParamType(int paramType)
		{
			HanaDbType obj = (HanaDbType)paramType;
			Type result;
			switch (obj)
			{
			case HanaDbType.Real:
				result = typeof(float);
				break;
			case HanaDbType.BigInt:
				result = typeof(long);
				break;
			case HanaDbType.Integer:
				result = typeof(int);
				break;
			case HanaDbType.SmallInt:
				result = typeof(short);
				break;
			case HanaDbType.TinyInt:
				result = typeof(byte);
				break;
			case HanaDbType.Decimal:
				result = typeof(decimal);
				break;
			case HanaDbType.Double:
				result = typeof(double);
				break;
			case HanaDbType.Time:
				result = typeof(TimeSpan);
				break;
			case HanaDbType.TimeStamp:
				result = typeof(DateTime);
				break;
			case HanaDbType.Boolean:
				result = typeof(bool);
				break;
			case HanaDbType.NVarChar:
				result = typeof(string);
				break;
			case HanaDbType.VarBinary:
				result = typeof(byte[]);
				break;
			default:
				result = base.GetDotNetTypeByParamType(paramType);
				break;
			}
			return result;
		}

		/// <summary>
		/// Makes sure the default schema exists first, then runs the CREATE TABLE from
		/// TableSqlBuilder. The createObjectOption argument is not used. When the options ask for
		/// the update-help column, an index on FGC_UpdateHelp is added; if that fails it is only
		/// logged and the new table stays.
		/// </summary>
		public override void CreateTable(string tableSchema, DataTable dataTable, FgcCreateTableOptions options = null, CreateObjectOption createObjectOption = CreateObjectOption.Default)
		{
			TryCreateSchema();
			tableSchema = EnsureTableSchema(tableSchema);
			string createTableSql = TableSqlBuilder.GetCreateTableSql(tableSchema, dataTable, options);
			ExecuteNonQueryCommand(createTableSql);
			if (options != null && options.AutoCreateUpdateHelpColumn)
			{
				try
				{
					AddOrUpdateTableIndexes(tableSchema, dataTable.TableName, FgcDBNameManager.UpdateHelpColumnTableIndexName, new List<DBIndexColumn>
					{
						new DBIndexColumn
						{
							ColumnName = "FGC_UpdateHelp"
						}
					});
				}
				catch (Exception exception)
				{
					Logger.Exception(exception, null, LogLevel.Warning);
				}
			}
		}

		public void DeleteTable(string tableSchema, string tableName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			string dropTableSql = TableSqlBuilder.GetDropTableSql(tableSchema, tableName);
			ExecuteNonQueryCommand(dropTableSql);
			UpdateTableSchemaCache(tableName, tableSchema);
		}

		/// <summary>
		/// Refreshes the cache under both the old and the new name so neither keeps a stale entry.
		/// </summary>
		public void RenameTable(string tableSchema, string oldName, string newName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			string renameTableSql = TableSqlBuilder.GetRenameTableSql(tableSchema, oldName, newName);
			ExecuteNonQueryCommand(renameTableSql);
			UpdateTableSchemaCache(oldName, tableSchema);
			UpdateTableSchemaCache(newName, tableSchema);
		}

		/// <summary>
		/// Drops any index of that name, then creates it again. A HanaException from either step is
		/// only logged, so a missing index does not stop creation, and a failed creation reaches
		/// the caller as no error at all. Other exception types propagate.
		/// </summary>
		public void AddOrUpdateTableIndexes(string tableSchema, string tableName, string indexName, IEnumerable<DBIndexColumn> indexColumns, bool isUnique = false)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			string createNonclusteredIndexesSql = TableSqlBuilder.GetCreateNonclusteredIndexesSql(tableSchema, tableName, indexName, indexColumns.Select((DBIndexColumn ic) => ic.ColumnName).ToList(), isUnique);
			string dropIndexSql = TableSqlBuilder.GetDropIndexSql(tableSchema, tableName, indexName);
			ExecuteAddOrUpdateIndexCommand(dropIndexSql);
			ExecuteAddOrUpdateIndexCommand(createNonclusteredIndexesSql);
		}

		private void ExecuteAddOrUpdateIndexCommand(string sql)
		{
			try
			{
				ExecuteNonQueryCommand(sql);
			}
			catch (HanaException exception)
			{
				Logger.Exception(exception, null, LogLevel.Warning);
			}
		}

		/// <summary>
		/// Always throws NotSupportedException.
		/// </summary>
		public Dictionary<string, string> CheckDuplicateTableIndexes(string tableSchema, string excludeTableName, IEnumerable<string> indexes)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Identity handling is switched on only if some column is AutoIncrement; then, with
		/// isIdentityInsertOn defaulting to true, ALWAYS AS IDENTITY columns are stripped. Every
		/// column of every row is copied, including auto-increment ones. The inserts run without a
		/// transaction, and the cache is refreshed only when everything succeeds.
		/// </summary>
		public override void AddTable(string tableSchema, DataTable dataTable, FgcCreateTableOptions option = null, Action<int> reportProgress = null)
		{
			bool isSwitchIdentity = false;
			foreach (DataColumn column in dataTable.Columns)
			{
				if (column.AutoIncrement)
				{
					isSwitchIdentity = true;
					break;
				}
			}
			try
			{
				CreateTable(tableSchema, dataTable, option);
				Dictionary<string, string> typeDic = GetColumnTypeDefineDic(dataTable.TableName, tableSchema);
				List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
				for (int i = 0; i < dataTable.Rows.Count; i++)
				{
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					for (int j = 0; j < dataTable.Columns.Count; j++)
					{
						dictionary.Add(dataTable.Columns[j].ColumnName, dataTable.Rows[i][j]);
					}
					list.Add(dictionary);
				}
				// Blocks on the async insert; a failure surfaces as an AggregateException from
				// Wait, which is logged and rethrown.
				InsertRowsWithProgressAsync(tableSchema, dataTable.TableName, list, typeDic, reportProgress, isSwitchIdentity).Wait();
			}
			catch (Exception exception)
			{
				Logger.Exception(exception, null, LogLevel.Warning);
				throw;
			}
			UpdateTableSchemaCache(dataTable.TableName, tableSchema);
		}

		/// <summary>
		/// The ensureSqlValid argument is not used here; the view is created directly after the
		/// default schema is checked.
		/// </summary>
		public void CreateView(string tableSchema, string viewName, string sqlBody, bool ensureSqlValid = true)
		{
			TryCreateSchema();
			tableSchema = EnsureTableSchema(tableSchema);
			string createViewSql = ViewSqlBuilder.GetCreateViewSql(tableSchema, viewName, sqlBody);
			ExecuteNonQueryCommand(createViewSql);
		}

		public void DeleteView(string tableSchema, string viewName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			string dropViewSql = ViewSqlBuilder.GetDropViewSql(tableSchema, viewName);
			ExecuteNonQueryCommand(dropViewSql);
		}

		/// <summary>
		/// First checks the new SQL by creating a scratch view under a fixed name, after dropping
		/// any leftover with that name. The finally block drops the scratch view whether creation
		/// worked or not. If creation threw, the exception propagates after cleanup and the
		/// migration statements never run. Otherwise ViewSqlBuilder's statements run in order. The
		/// check runs regardless of ensureSqlValid.
		/// </summary>
		public void EditView(string tableSchema, string oldViewName, string newViewName, string newSqlBody, bool ensureSqlValid)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			// Fixed scratch view name; any existing view by this name in the schema is dropped.
			string viewName = "BB5D37EAD05143DA909EADF316BE82";
			try
			{
				if (IsViewExist(tableSchema, viewName))
				{
					DeleteView(tableSchema, viewName);
				}
				CreateView(tableSchema, viewName, newSqlBody);
			}
			finally
			{
				if (IsViewExist(tableSchema, viewName))
				{
					DeleteView(tableSchema, viewName);
				}
			}
			string[] migrateViewSql = ViewSqlBuilder.GetMigrateViewSql(tableSchema, oldViewName, newViewName, newSqlBody).ToArray();
			foreach (string sql in migrateViewSql)
			{
				ExecuteNonQueryCommand(sql);
			}
		}

		/// <summary>
		/// Returns the first row's DEFINITION, so the view must exist: an empty result throws on
		/// Rows[0].
		/// </summary>
		public string GetViewSelectSql(string tableSchema, string viewName)
		{
			tableSchema = EnsureTableSchema(tableSchema);
			List<DbParameter> list = new List<DbParameter>();
			string sql = "SELECT DEFINITION FROM VIEWS WHERE VIEW_NAME = :p0 AND SCHEMA_NAME = :p1";
			list.Add(new HanaParameter(":p0", viewName));
			list.Add(new HanaParameter(":p1", tableSchema));
			return FillData(sql, null, list).Rows[0][0].ToString();
		}

		/// <summary>
		/// Every HanaParameter typed Double is switched to Decimal before binding, which changes
		/// the caller's parameter objects. Parameters of any other class are left as they are.
		/// </summary>
		protected override void BuildCommand(DbCommand command, string commandText, IEnumerable<DbParameter> parameters)
		{
			if (parameters != null)
			{
				foreach (HanaParameter item in parameters.OfType<HanaParameter>())
				{
					if (item.HanaDbType == HanaDbType.Double)
					{
						item.HanaDbType = HanaDbType.Decimal;
					}
				}
			}
			base.BuildCommand(command, commandText, parameters);
		}

		/// <summary>
		/// The SQL and parameters are first rewritten by the base ConvertSqlStringAndParameters. A
		/// query with no rows makes ReadTableAsync return an int, so the as-cast fails and an empty
		/// DataTable is returned.
		/// </summary>
		public override async Task<DataTable> FillTableAsync(string commandText, IEnumerable<DbParameter> parameters)
		{
			var (text, list) = ConvertSqlStringAndParameters(commandText, parameters);
			using DbCommand command = CreateCommand();
			try
			{
				BuildCommand(command, text, list);
				return await ReadTableAsync(command) as DataTable ?? new DataTable();
			}
			catch (Exception exception)
			{
				GrapeCity.Forguncy.Log.Logger.Exception(exception, command.CommandText, "FillTableAsync");
				throw;
			}
		}

		/// <summary>
		/// The timeout is set only when positive; zero or a negative value keeps the command's
		/// default. The result is passed back as is, either a DataTable or an int.
		/// </summary>
		protected override async Task<object> DoSqlExecutionAsync(string sqlStatement, DbParameter[] parameters, int secondTimeout)
		{
			using DbCommand command = CreateCommand();
			try
			{
				BuildCommand(command, sqlStatement, parameters);
				if (secondTimeout > 0)
				{
					command.CommandTimeout = secondTimeout;
				}
				return await ReadTableAsync(command);
			}
			catch (Exception exception)
			{
				GrapeCity.Forguncy.Log.Logger.Exception(exception, command.CommandText, "DoSqlExecutionAsync");
				throw;
			}
		}

		/// <summary>
		/// When the reader has rows, a DataTable with object-typed columns is built. Otherwise
		/// RecordsAffected is returned, which ADO.NET defines as -1 for SELECT statements, so an
		/// empty SELECT gives -1 rather than an empty table.
		/// </summary>
		private async Task<object> ReadTableAsync(DbCommand command)
		{
			try
			{
				using DbDataReader reader = await command.ForguncyExecuteReaderAsync(base.Logs);
				if (reader.HasRows)
				{
					DataTable dataTable = new DataTable();
					// Only the first column of each name is added. For a result like SELECT A.ID,
					// B.ID, the single ID column ends up holding the B.ID value in every row,
					// because later fields with the same name overwrite earlier ones.
					for (int i = 0; i < reader.FieldCount; i++)
					{
						string name = reader.GetName(i);
						if (!dataTable.Columns.Contains(name))
						{
							dataTable.Columns.Add(reader.GetName(i), typeof(object));
						}
					}
					while (await reader.ReadAsync())
					{
						DataRow dataRow = dataTable.NewRow();
						for (int j = 0; j < reader.FieldCount; j++)
						{
							string name2 = reader.GetName(j);
							// Binary fields are read as byte[] through GetFieldValue instead of
							// GetValue.
							if (!reader.IsDBNull(j) && (dataTable.Columns[name2].DataType == typeof(byte[]) || reader.GetFieldType(j) == typeof(byte[])))
							{
								dataRow[name2] = reader.GetFieldValue<byte[]>(j);
								continue;
							}
							object value = reader.GetValue(j);
							// The provider's HanaDecimal is converted to a CLR decimal so callers
							// see only standard types.
							if (value is HanaDecimal)
							{
								value = ((HanaDecimal)value).ToDecimal();
							}
							dataRow[name2] = value;
						}
						dataTable.Rows.Add(dataRow);
					}
					return dataTable;
				}
				return reader.RecordsAffected;
			}
			catch (Exception exception)
			{
				GrapeCity.Forguncy.Log.Logger.Exception(exception, command.CommandText, "ReadTableAsync");
				throw;
			}
		}

		/// <summary>
		/// Disposes the connection before the transaction and swallows any exception. Both fields
		/// are then null, so a repeated call does nothing, and the disposing flag is not consulted.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				_connection?.Dispose();
				_connection = null;
				_transaction?.Dispose();
				_transaction = null;
			}
			catch
			{
			}
		}
	}
}
