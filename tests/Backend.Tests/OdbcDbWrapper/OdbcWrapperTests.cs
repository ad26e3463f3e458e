/*
 * Runs the ODBC wrapper against PostgreSQL and MariaDB, each theory once for every entry in
 * Drivers. The second value of each entry is the schema the tests pass: public for PostgreSQL,
 * empty for MariaDB. Open builds the wrapper, sets the host contexts and recreates the named table
 * with ids 1 to 3 through plain SQL, since the ability test shows the ODBC back end does not offer
 * table creation. The last two tests need no server and check the formula translator and the
 * ability flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.DataBaseApi;
using OdbcDbWrapper;
using Wrapper = OdbcDbWrapper.OdbcWrapper;
using Quote = OdbcWrapper.OdbcQuoteIdentifier;
using Xunit;

namespace Backend.Tests
{
    // The ODBC wrapper through unixODBC, with DSN-less connection strings to PostgreSQL and MariaDB.
    public class OdbcWrapperTests
    {
        /// <summary>
        /// Each entry is a connection string, overridable through the environment, and the schema
        /// that driver's tables are read under.
        /// </summary>
        public static IEnumerable<object[]> Drivers() => new[]
        {
            new object[] { Environment.GetEnvironmentVariable("BACKEND_ODBC_POSTGRES") ?? "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=backend_test;Uid=backend;Pwd=backend;", "public" },
            new object[] { Environment.GetEnvironmentVariable("BACKEND_ODBC_MARIADB") ?? "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=backend_test;User=backend;Password=backend;", "" },
        };

        static Wrapper Open(string connection, string table)
        {
            var wrapper = new Wrapper(connection);
            Program.SetHostContexts(wrapper);
            wrapper.ExecuteNonQueryCommand($"DROP TABLE IF EXISTS {table}");
            wrapper.ExecuteNonQueryCommand($"CREATE TABLE {table} (id INT PRIMARY KEY, name VARCHAR(40))");
            // Three rows are seeded, so the limit test and the row test have known data to work
            // from.
            wrapper.ExecuteNonQueryCommand($"INSERT INTO {table} (id, name) VALUES (1, 'Ann'), (2, 'Bob'), (3, 'Cy')");
            return wrapper;
        }

        [Theory]
        [MemberData(nameof(Drivers))]
        public void TablesAreListedAndFoundWithTheirColumns(string connection, string schema)
        {
            using var wrapper = Open(connection, "odbc_list");
            Assert.Contains(wrapper.GetDBAllTableInfo(), t => t.Name == "odbc_list");
            Assert.True(wrapper.IsTableExist("", "odbc_list"));
            // The table is found both with the empty schema and with the driver's schema.
            Assert.True(wrapper.IsTableExist(schema, "odbc_list"));
            Assert.False(wrapper.IsTableExist("", "odbc_missing"));
            var define = wrapper.GetTableDefine(schema, "odbc_list");
            Assert.Equal(new[] { "id", "name" }, define.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // GetTableDefine gives the columns only, with none of the table's rows.
            Assert.Equal(0, define.Rows.Count);
        }

        [Theory]
        [MemberData(nameof(Drivers))]
        public void RowsAreReadAtMostMaxRows(string connection, string schema)
        {
            using var wrapper = Open(connection, "odbc_page");
            // Three rows exist, so a limit of 2 shows FillTable stops at the limit rather than
            // reading them all.
            var table = wrapper.FillTable(new DataTable("odbc_page"), "odbc_page", schema, 2);
            Assert.Equal(2, table.Rows.Count);
        }

        [Theory]
        [MemberData(nameof(Drivers))]
        public async Task RowsAreInsertedUpdatedAndDeletedWithQuestionMarkParameters(string connection, string schema)
        {
            using var wrapper = Open(connection, "odbc_rows");
            await wrapper.InsertRowAsync(schema, "odbc_rows", new Dictionary<string, object> { ["id"] = 4, ["name"] = "Dee" }, null);
            await wrapper.UpdateRowAsync(new DataTable("odbc_rows"), new Dictionary<string, object> { ["name"] = "Ann B" }, new List<Dictionary<string, object>> { new() { ["id"] = 1 } }, schema);
            await wrapper.DeleteRowAsync(schema, "odbc_rows", new List<Dictionary<string, object>> { new() { ["id"] = 2 } });
            // Row order from the server is not fixed, so the strings are sorted; id 1 updated, id
            // 2 deleted and id 4 added give 1:Ann B, 3:Cy, 4:Dee.
            var rows = wrapper.GetAllData(schema, "odbc_rows").Rows.Cast<DataRow>().Select(r => $"{r["id"]}:{r["name"]}").OrderBy(r => r);
            Assert.Equal(new[] { "1:Ann B", "3:Cy", "4:Dee" }, rows);
            // The host may hand a null value for a time column.
            Assert.Null(wrapper.CreateDBDbParameter("?", null, new ForguncyDataAccess.ColumnInfo { DataType = "time" }).Value);
        }

        [Theory]
        [MemberData(nameof(Drivers))]
        public async Task CustomSqlGivesRowsAndTheQuoteIsTheDriversOwn(string connection, string schema)
        {
            using var wrapper = Open(connection, "odbc_sql");
            // The key id does not appear in the SQL; the single value 2 fills the lone ?
            // placeholder.
            var table = (DataTable)await wrapper.ExecuteSqlAsync("SELECT name FROM odbc_sql WHERE id = ?", new Dictionary<string, (object, int?)> { ["id"] = (2, null) }, 30);
            Assert.Equal("Bob", table.Rows[0][0]);
            // The empty schema marks the MariaDB entry, which quotes with a backtick, while
            // PostgreSQL quotes with a double quote.
            var quote = schema == "" ? "`" : "\"";
            Assert.Equal($"{quote}a b{quote}", new Quote(connection).QuoteIdentifier("a b"));
        }

        [Fact]
        public void FormulasTranslateToOdbcScalarFunctions()
        {
            var context = new GrapeCity.Forguncy.DataBaseApi.Context.SqlTranslatorContext();
            // The translator is created only to register its functions on the context; with no
            // connection string the quote is a backtick, as the column check below expects.
            new OdbcTranslator(context, new Quote(null));
            FgcSyntaxNode Node(string text) => new FgcSyntaxNode { Text = text };
            // With three arguments, the ODBC {FN CONCAT} escape joins the first pair inside an
            // outer CONCAT.
            Assert.Equal("CONCAT({FN CONCAT(a,b)},c)", context.TranslateFunction("Concatenate", Node("a"), Node("b"), Node("c")));
            Assert.Equal("YEAR(d)", context.TranslateFunction("Year", Node("d")));
            context.TableAlias = "t";
            // Once an alias is set, column names are prefixed by it and quoted.
            Assert.Equal("t.`c`", context.GetDataColumnStr("c"));
        }

        [Fact]
        public void OdbcAbilitiesAllowOnlyDataEditing()
        {
            var ability = new ODBCDbSupportAbility();
            // The abilities refuse table and column creation and custom SQL commands, yet report
            // that transactions may include DDL.
            Assert.False(ability.IsSupportCreateTable || ability.IsSupportCreateColumn || ability.IsSupportExecuteSqlCommand);
            Assert.True(ability.IsTransactionSupportDDL);
        }
    }
}
