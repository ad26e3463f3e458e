using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using ForguncyDataAccess;
using Xunit;
using Synapse = AzureSynapseDedicatedWrapper;

namespace Backend.Tests
{
    // The SQL that the SQL Server (023) and Synapse (005) helpers build; no server runs here.
    public class SqlServerBuildersTests
    {
        /// <summary>
        /// ID is an identity primary key, Code is required and unique, and Qty defaults to 1.
        /// Columns[2] is the one migrated to Amount.
        /// </summary>
        static readonly List<FgcColumnDefine> Columns = new()
        {
            new() { Name = "ID", DBType = "int", Require = true, AutoIncrement = true, IsPrimaryKey = true },
            new() { Name = "Code", DBType = "nvarchar(20)", Require = true, IsUnique = true },
            new() { Name = "Qty", DBType = "int", DefaultValue = 1 },
        };

        static readonly FgcPrimaryKeyDefine Key = new() { PrimaryKeys = { "ID" } };
        static readonly FgcColumnDefine Amount = new() { Name = "Amount", DBType = "bigint", DefaultValue = 1 };

        [Fact]
        public void SqlServerMigrateSql()
        {
            var builder = new SqlServerWrapper.SqlBuilder.MigrateSqlBuilder();
            // The expected strings keep the builder's exact spacing, including the double spaces
            // before NOT NULL and DEFAULT.
            Assert.Equal("CREATE TABLE [dbo].[Orders] ( [ID] int  NOT NULL identity(1,1), [Code] nvarchar(20)  NOT NULL UNIQUE, [Qty] int  DEFAULT 1 , PRIMARY KEY([ID]) );",
                builder.GetCreateTableSql("dbo", "Orders", Columns, Key).Single());
            Assert.Equal("EXEC sp_rename N'[dbo].[Orders]', N'Sales';", builder.GetRenameTableSql("dbo", "Orders", "Sales").Single());
            // Migrating Qty to Amount takes two statements in order: sp_rename with the COLUMN
            // kind, then ALTER COLUMN to bigint NULL, since Amount is not required. Neither
            // statement carries the default of 1.
            Assert.Equal(new[] { "EXEC sp_rename N'[dbo].[Orders].[Qty]', N'Amount', 'COLUMN';", "ALTER TABLE [dbo].[Orders] ALTER COLUMN [Amount] bigint NULL;" },
                builder.GetMigrateColumnSql("dbo", "Orders", Columns[2], Amount));
        }

        [Fact]
        public void SynapseMigrateSqlHasUnenforcedKeysAndRenameObject()
        {
            var builder = new Synapse.SqlBuilder.MigrateSqlBuilder();
            // Synapse differs from SQL Server by marking UNIQUE and the key NOT ENFORCED, using a
            // NONCLUSTERED key, and renaming through RENAME OBJECT.
            Assert.Equal("CREATE TABLE [dbo].[Orders] ( [ID] int  NOT NULL identity(1,1), [Code] nvarchar(20)  NOT NULL UNIQUE NOT ENFORCED, [Qty] int  DEFAULT 1 , PRIMARY KEY NONCLUSTERED ([ID]) NOT ENFORCED );",
                builder.GetCreateTableSql("dbo", "Orders", Columns, Key).Single());
            Assert.Equal("RENAME OBJECT [dbo].[Orders] TO [Sales];", builder.GetRenameTableSql("dbo", "Orders", "Sales").Single());
        }

        /// <summary>
        /// register attaches a string builder to a fresh context through its constructor. The
        /// context then selects ID and Code from Orders, ordered by Code, with the given top and
        /// offset.
        /// </summary>
        static string Page(System.Action<SqlStringBuilderContext> register, int? offset, int? top = 10)
        {
            var context = new SqlStringBuilderContext();
            register(context);
            return context.BuildSelectString("Orders", new[] { "ID", "Code" }, top, offset, new OrderBySqlCondition { Items = { new OrderByItem { ColumnName = "Code" } } });
        }

        [Fact]
        public void SelectsArePagedWithTopAndRowNumber()
        {
            foreach (var register in new System.Action<SqlStringBuilderContext>[] { c => new SqlServerWrapper.SqlServerSqlStringBuilder(c), c => new Synapse.AzureSynapseSqlStringBuilder(c) })
            {
                // Without an offset the result is a plain TOP query.
                Assert.Equal("select Top 10 Orders.ID AS C0,Orders.Code AS C1 from Orders   ORDER BY Code ASC", Page(register, null));
                // With offset 20 and top 10, the inner query takes TOP 30, the sum of the two, and
                // numbers its rows with ROW_NUMBER over the same order. The outer query keeps
                // numbers above 20, which gives rows 21 to 30.
                Assert.Equal("select * from (select Top 30 Orders.ID AS C0,Orders.Code AS C1,ROW_NUMBER() OVER (ORDER BY Code ASC) AS C2 from Orders   ORDER BY Code ASC) as RowNumberTable where RowNumberTable.C2 > 20 Order by RowNumberTable.C2", Page(register, 20));
                // With no top, the inner query uses TOP 100 PERCENT, because SQL Server does not
                // allow an ORDER BY inside a derived table without TOP.
                Assert.Equal("select * from (select Top 100 Percent Orders.ID AS C0,Orders.Code AS C1,ROW_NUMBER() OVER (ORDER BY Code ASC) AS C2 from Orders   ORDER BY Code ASC) as RowNumberTable where RowNumberTable.C2 > 20 Order by RowNumberTable.C2", Page(register, 20, null));
            }
        }

        [Fact]
        public void FormulaFunctionsBecomeTSql()
        {
            var sqlServer = new SqlTranslatorContext();
            // The translator registers its functions on the context, and the object itself is not
            // kept.
            new SqlServerWrapper.SqlServerTranslator(sqlServer);
            var synapse = new SqlTranslatorContext();
            new Synapse.AzureSynapseTranslator(synapse);
            foreach (var context in new[] { sqlServer, synapse })
            {
                // Text becomes an N'' literal with the quote doubled, so it's turns into N'it''s'.
                Assert.Equal("LEFT(N'it''s',2)", context.TranslateFunction("Left", new FgcTextNode { Value = "it's" }, new FgcNumberNode { Value = 2 }));
                Assert.Equal("LEN(N'abc')", context.TranslateFunction("Len", new FgcTextNode { Value = "abc" }));
                Assert.Equal("ROUND(1.25,1)", context.TranslateFunction("Round", new FgcNumberNode { Value = 1.25 }, new FgcNumberNode { Value = 1 }));
                // Spaces are removed before comparing. The unit "D" maps to dd.
                Assert.Equal("DATEDIFF(dd,a,b)", context.TranslateFunction("DateDif", new FgcSyntaxNode { Text = "a" }, new FgcSyntaxNode { Text = "b" }, new FgcTextNode { Value = "D" }).Replace(" ", ""));
            }
            // Only Synapse's LIST aggregation is checked, and it uses STRING_AGG.
            Assert.Contains("STRING_AGG", synapse.AggregationFunctionMap["LIST"]);
        }

        [Fact]
        public void NamesParametersAndAbilities()
        {
            var utilities = SqlServerWrapper.SqlServerDButilities.Instance;
            // A closing bracket inside a name is doubled within the brackets, so a]b becomes
            // [a]]b], placed after the schema.
            Assert.Equal("[dbo].[a]]b]", utilities.GetWrapperFullName("a]b", "dbo"));
            Assert.Equal((int)System.Data.SqlDbType.VarChar, utilities.GetExecuteSqlDefaultParamType());
            Assert.Equal((int)System.Data.SqlDbType.NVarChar, utilities.GetExecuteSqlParamTypes()["NVarChar"]);
            var ability = new SqlServerWrapper.SqlServerDbSupportAbility();
            Assert.False(ability.IsSupportInsertColumn);
            // Unique is refused for an nvarchar whose Length is max.
            Assert.False(ability.IsColumnSupportUnique("nvarchar", new Hashtable { ["Length"] = "max" }));

            var parameters = new System.Data.SqlClient.SqlCommand().Parameters;
            // Null becomes DBNull.Value. The sbyte 3 must come out as an int, or it would not
            // compare equal to the int 3.
            SqlServerWrapper.SqlBuilder.Common.GetInsertValuesParameters(new Dictionary<string, object> { ["@a"] = null, ["@b"] = (sbyte)3 }, parameters);
            Assert.Equal(System.DBNull.Value, parameters["@a"].Value);
            Assert.Equal(3, parameters["@b"].Value);
        }

        // The wrapper side the auto-ID queries call back into: SQL Server's quotes and @p parameters.
        class IdHelper : IAutoIDGeneratorDataBaseHelper
        {
            public string TableAliasKeyWord => "as";
            public string GetTableNameString(string tableName, string tableSchema) => SqlServerWrapper.SqlServerDButilities.Instance.GetWrapperFullName(tableName, tableSchema);
            public string GetFieldNameString(string fieldName) => SqlServerWrapper.SqlServerDButilities.Instance.GetObjectNameWithSeparator(fieldName);
            public ColumnInfo GetColumnInfoFromDb(string tableSchema, string tableName, string columnName) => new ColumnInfo();
            public string CreateParameter(object value, ICollection<DbParameter> parameters, ColumnInfo columnInfo)
            {
                var name = "@p" + parameters.Count;
                parameters.Add(new System.Data.SqlClient.SqlParameter(name, value));
                return name;
            }
        }

        [Fact]
        public void AutoIdsReuseTheFirstFreeNumber()
        {
            var context = new AutoIDGeneratorContext { DatabaseHelper = new IdHelper() };
            // InitAutoIDGenerator sets up query generation on the context, and the generator
            // object is not used again.
            new SqlServerWrapper.SqlServerAutoIDGenerator(context).InitAutoIDGenerator();
            var parameters = new List<DbParameter>();
            // Asks for a three-character ID with abandoned numbers reused.
            var info = new FgcAutoGenreatedIDInfo { IdStrLength = 3, Setting = { ReusingMode = FgcAbandonedIDReusingMode.Reuse } };
            var sql = context.GenerateSqlString(new LinkedTableInfo { TableOriginName = "Orders", TableOriginSchema = "dbo" }, "No", info, parameters);
            // The query finds the smallest existing number whose successor is not taken and adds
            // one. For IDs 001, 002 and 005 the candidates are 3 and 6, so the result is 3. Both
            // LIKE clauses reuse @p0, the digit pattern.
            Assert.Equal("select min(substring([No], 1, 3)+1) from [dbo].[Orders] b where [No] like @p0 and not EXISTS (select * from [dbo].[Orders] a where substring(a.[No], 1, 3) = substring(b.[No], 1, 3)+1 and a.[No] like @p0)", sql);
            // The pattern has one [0-9] for each of the IdStrLength characters.
            Assert.Equal("[0-9][0-9][0-9]", parameters.Single().Value);
            // The where clause gets @p1, because @p0 is already in the list.
            Assert.Equal("where No like @p1", context.GetWherePartToMatchID("No", info, parameters, null));
        }
    }
}
