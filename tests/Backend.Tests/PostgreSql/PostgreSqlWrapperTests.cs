/*
 * Runs the PostgreSQL wrapper against a live database. The connection string comes from
 * BACKEND_POSTGRES and falls back to a local default. Each test builds its own table through
 * WithTable, which drops any leftover table, creates Name and Age with an auto ID, and returns a
 * wrapper whose host contexts are already set. The tests cover column definition changes, row
 * inserts, updates and deletes, custom SQL, rollback, views, stored procedures and the migration
 * SQL builder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.DataBaseApi;
using PgWrapper = PostgreSql.PostgreSqlWrapper;
using Xunit;

namespace Backend.Tests
{
    // Runs the wrapper as the host does: created with the connection string, contexts set by the start.
    public class PostgreSqlWrapperTests
    {
        static readonly string Connection = Environment.GetEnvironmentVariable("BACKEND_POSTGRES")
            ?? "Host=127.0.0.1;Database=backend_test;Username=backend;Password=backend";

        static PgWrapper WithTable(string name)
        {
            var wrapper = new PgWrapper(Connection);
            Program.SetHostContexts(wrapper);
            // CASCADE also drops objects that depend on the old table. Each test therefore starts
            // with an empty table whose IDs begin at 1.
            wrapper.ExecuteNonQueryCommand($"DROP TABLE IF EXISTS \"{name}\" CASCADE");
            var table = new DataTable(name);
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(int));
            // The empty schema string is passed throughout. AutoCreateID adds the ID column that
            // later tests read and sort by.
            wrapper.CreateTable("", table, new FgcCreateTableOptions { AutoCreateID = true });
            return wrapper;
        }

        static Dictionary<string, object> Row(string name, int age) => new Dictionary<string, object> { ["Name"] = name, ["Age"] = age };

        [Fact]
        public void CreatedTableIsListedWithItsColumnsChanged()
        {
            using var wrapper = WithTable("pg_define");
            Assert.Contains(wrapper.GetDBAllTableInfo(), t => t.Name == "pg_define");
            wrapper.AddColumn("", "pg_define", new DataColumn("City", typeof(string)));
            wrapper.ChangeColumnName("", "pg_define", "City", "Town");
            // After City is added, renamed to Town, and Age is widened to long, the definition
            // lists ID first, then the original columns, then Town.
            wrapper.ChangeColumnType("", "pg_define", "Age", typeof(long));
            var define = wrapper.GetTableDefine("", "pg_define");
            Assert.Equal(new[] { "ID", "Name", "Age", "Town" }, define.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.True(define.Columns["ID"].AutoIncrement);
            Assert.Equal(typeof(long), define.Columns["Age"].DataType);
            wrapper.DeleteTable("", "pg_define");
            Assert.False(wrapper.IsTableExist("", "pg_define"));
        }

        [Fact]
        public async Task RowsAreInsertedUpdatedAndDeleted()
        {
            using var wrapper = WithTable("pg_rows");
            // InsertRowsAsync returns null for this batch, and the three rows get IDs 1, 2 and 3.
            Assert.Null(await wrapper.InsertRowsAsync("", "pg_rows", new List<Dictionary<string, object>> { Row("Ann", 30), Row("Bob", 40), Row("Cy", 50) }));
            // The arguments are a DataTable carrying only the table name, the values to set, and
            // the match conditions. Only Ann's row matches, so the returned count is 1.
            Assert.Equal(1, await wrapper.UpdateRowAsync(new DataTable("pg_rows"), new Dictionary<string, object> { ["Age"] = 31 }, new List<Dictionary<string, object>> { new() { ["Name"] = "Ann" } }, ""));
            await wrapper.DeleteRowAsync("", "pg_rows", new List<Dictionary<string, object>> { new() { ["Name"] = "Bob" } });
            // Sorted by ID and formatted as ID:Name:Age, the remaining rows are Ann, now 31, and
            // Cy. Bob's row 2 is gone.
            var rows = wrapper.GetAllData("", "pg_rows").Rows.Cast<DataRow>().OrderBy(r => r["ID"]).Select(r => $"{r["ID"]}:{r["Name"]}:{r["Age"]}");
            Assert.Equal(new[] { "1:Ann:31", "3:Cy:50" }, rows);
        }

        [Fact]
        public async Task CustomSqlRunsAndABadColumnGivesTheError()
        {
            using var wrapper = WithTable("pg_sql");
            // Parameter keys omit the @ used in the SQL. Each value is paired with an optional
            // type, left null here.
            await wrapper.ExecuteSqlAsync("INSERT INTO pg_sql (\"Name\", \"Age\") VALUES (@n, 5)", new Dictionary<string, (object, int?)> { ["n"] = ("Ann", null) }, 30);
            // A SELECT returns a DataTable, hence the cast.
            var table = (DataTable)await wrapper.ExecuteSqlAsync("SELECT \"Name\" FROM pg_sql", new Dictionary<string, (object, int?)>(), 30);
            Assert.Equal("Ann", table.Rows[0][0]);
            // An unknown column makes the call throw. Any exception type is accepted.
            await Assert.ThrowsAnyAsync<Exception>(() => wrapper.ExecuteSqlAsync("SELECT \"Nope\" FROM pg_sql", new Dictionary<string, (object, int?)>(), 30));
        }

        [Fact]
        public async Task ARolledBackInsertLeavesNoRow()
        {
            using var wrapper = WithTable("pg_rollback");
            // The insert happens inside the transaction, so after the rollback the table reads
            // back empty.
            wrapper.BeginTransaction();
            await wrapper.InsertRowAsync("", "pg_rollback", Row("Ann", 1), null);
            wrapper.RollbackTransaction();
            Assert.Empty(wrapper.GetAllData("", "pg_rollback").Rows);
        }

        [Fact]
        public void ViewsAreCreatedAndEdited()
        {
            using var wrapper = WithTable("pg_view");
            // Drops views left from earlier runs. Both statements go in one command string.
            wrapper.ExecuteNonQueryCommand("DROP VIEW IF EXISTS pv_people; DROP VIEW IF EXISTS pv_names");
            wrapper.CreateView("", "pv_people", "SELECT * FROM \"pg_view\"");
            // EditView renames pv_people to pv_names with a new query, so only pv_names remains
            // among the views starting with pv_.
            wrapper.EditView("", "pv_people", "pv_names", "SELECT \"Name\" FROM \"pg_view\"", true);
            Assert.Equal(new[] { "pv_names" }, wrapper.GetDBAllViewInfo().Select(v => v.Name).Where(n => n.StartsWith("pv_")));
        }

        [Fact]
        public async Task AStoredProcedureIsListedAndRun()
        {
            using var wrapper = WithTable("pt_proc");
            // CREATE OR REPLACE lets the procedure be redefined on every run.
            wrapper.ExecuteNonQueryCommand("CREATE OR REPLACE PROCEDURE pp_add(IN n TEXT, IN a INT) LANGUAGE SQL AS $$ INSERT INTO \"pt_proc\" (\"Name\", \"Age\") VALUES (n, a) $$");
            Assert.Contains(wrapper.GetStoredProcedureInfos(), p => p.Name == "pp_add");
            await wrapper.ExecuteStoredProcedureAsync("", "pp_add", new List<FgcStoredProcedureParameter> { new() { Name = "n", Value = "Ann", DataType = "text" }, new() { Name = "a", Value = 7, DataType = "integer" } });
            Assert.Equal("Ann", wrapper.GetAllData("", "pt_proc").Rows[0]["Name"]);

            wrapper.ExecuteNonQueryCommand("CREATE OR REPLACE PROCEDURE pp_big(IN a INT8) LANGUAGE SQL AS $$ INSERT INTO \"pt_proc\" (\"Name\", \"Age\") VALUES ('Big', a) $$");
            var listed = wrapper.GetStoredProcedureInfos().Single(p => p.Name == "pp_big").Parameters.Single();
            // The data type is taken from the listed parameter, so 5000000000, which is above the
            // int range, is sent with the type the procedure declares.
            await wrapper.ExecuteStoredProcedureAsync("", "pp_big", new List<FgcStoredProcedureParameter> { new() { Name = "a", Value = 5000000000L, DataType = listed.DataType } });
            Assert.Contains(wrapper.GetAllData("", "pt_proc").Rows.Cast<DataRow>(), r => r["Age"].Equals(5000000000L));
        }

        [Fact]
        public void MigrateSqlIsAcceptedByPostgreSql()
        {
            using var wrapper = WithTable("pg_migrate_old");
            wrapper.ExecuteNonQueryCommand("DROP TABLE IF EXISTS \"pg_migrated\"");
            // The builder only produces SQL. Running each statement through the wrapper shows that
            // PostgreSQL accepts it.
            var builder = new PostgreSql.MigrateSqlBuilder();
            var columns = new List<FgcColumnDefine> { new() { Name = "Code", DBType = "varchar(20)", Require = true }, new() { Name = "Note", DBType = "text" } };
            // The create-table statements come first and the add-column statement last, so Size
            // ends up as the final column. Code is the primary key.
            var sql = builder.GetCreateTableSql("public", "pg_migrated", columns, new FgcPrimaryKeyDefine { PrimaryKeys = { "Code" } })
                .Concat(builder.GetCreateColumnSql("public", "pg_migrated", new FgcColumnDefine { Name = "Size", DBType = "integer" }));
            foreach (var statement in sql) wrapper.ExecuteNonQueryCommand(statement);
            var define = wrapper.GetTableDefine("public", "pg_migrated");
            Assert.Equal(new[] { "Code", "Note", "Size" }, define.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("Code", define.PrimaryKey.Single().ColumnName);
        }
    }
}
