/*
 * Integration tests that drive the MySQL wrapper against a live server. The server comes from the
 * BACKEND_MYSQL variable, or a local default when it is unset. Every test gets its wrapper from
 * Open, which builds it from the connection string and passes it to Program.SetHostContexts before
 * any other call. Most tests go through WithTable, which drops and recreates a named table holding
 * an auto ID, Name and Age, so each starts from a fresh copy whatever an earlier run left. Each
 * wrapper is disposed at the end of its test by the using declaration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.DataBaseApi;
using Wrapper = MySql.MySqlWrapper;
using Xunit;

namespace Backend.Tests
{
    // Runs the wrapper as the host does: created with the connection string, contexts set by the start.
    public class MySqlWrapperTests
    {
        /// <summary>
        /// An environment value wins; without it the tests expect a server on the loopback address
        /// at the usual MySQL port.
        /// </summary>
        static readonly string Connection = Environment.GetEnvironmentVariable("BACKEND_MYSQL")
            ?? "Server=127.0.0.1;Port=3306;Database=backend_test;User ID=backend;Password=backend";

        static Wrapper Open()
        {
            // The contexts are set right after construction and before any command, so each test
            // sees the wrapper in the state the host start-up leaves it in.
            var wrapper = new Wrapper(Connection);
            Program.SetHostContexts(wrapper);
            return wrapper;
        }

        static Wrapper WithTable(string name)
        {
            var wrapper = Open();
            // Dropping first makes the fixture repeatable, so every test starts from an empty
            // table with only the fixture's columns.
            wrapper.ExecuteNonQueryCommand($"DROP TABLE IF EXISTS `{name}`");
            var table = new DataTable(name);
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(int));
            // The empty string is passed as the schema; AutoCreateID adds the ID column that later
            // tests read as the auto-increment primary key, placed ahead of Name and Age.
            wrapper.CreateTable("", table, new FgcCreateTableOptions { AutoCreateID = true });
            return wrapper;
        }

        /// <summary>
        /// Builds one row as a dictionary keyed by column name, the shape the insert methods take.
        /// </summary>
        static Dictionary<string, object> Row(string name, int age) => new Dictionary<string, object> { ["Name"] = name, ["Age"] = age };

        [Fact]
        public void CreatedTableIsListedWithItsDefinition()
        {
            using var wrapper = WithTable("t_define");
            Assert.Contains(wrapper.GetDBAllTableInfo(), t => t.Name == "t_define");
            Assert.True(wrapper.IsTableExist("", "t_define"));
            var define = wrapper.GetTableDefine("", "t_define");
            // ID exists only through AutoCreateID, so the definition read back from the server
            // must flag it as auto-increment and as the single primary key column.
            Assert.True(define.Columns["ID"].AutoIncrement);
            Assert.Equal("ID", define.PrimaryKey.Single().ColumnName);
            Assert.Equal("varchar(190)", define.Columns["Name"].GetColumnDBType());
            // The table is dropped through the wrapper and checked again, so IsTableExist is
            // exercised for both answers.
            wrapper.DeleteTable("", "t_define");
            Assert.False(wrapper.IsTableExist("", "t_define"));
        }

        [Fact]
        public void ColumnsAreAddedAndRenamed()
        {
            using var wrapper = WithTable("t_columns");
            wrapper.AddColumn("", "t_columns", new DataColumn("City", typeof(string)));
            wrapper.ChangeColumnName("", "t_columns", "City", "Town");
            var columns = wrapper.GetTableDefine("", "t_columns").Columns.Cast<DataColumn>().Select(c => c.ColumnName);
            // The added column lands after the existing ones and keeps its place when renamed,
            // giving the order ID, Name, Age, Town.
            Assert.Equal(new[] { "ID", "Name", "Age", "Town" }, columns);
        }

        [Fact]
        public async Task RowsAreInsertedUpdatedAndDeleted()
        {
            using var wrapper = WithTable("t_rows");
            // A successful batch insert yields null; on failure the same call returns the error
            // text, as the missing-table test checks.
            Assert.Null(await wrapper.InsertRowsAsync("", "t_rows", new List<Dictionary<string, object>> { Row("Ann", 30), Row("Bob", 40), Row("Cy", 50) }));
            // The table name comes from the DataTable; Age is set on rows where Name is Ann, and
            // the returned count is 1.
            Assert.Equal(1, await wrapper.UpdateRowAsync(new DataTable("t_rows"), new Dictionary<string, object> { ["Age"] = 31 }, new List<Dictionary<string, object>> { new() { ["Name"] = "Ann" } }));
            await wrapper.DeleteRowAsync("", "t_rows", new List<Dictionary<string, object>> { new() { ["Name"] = "Bob" } });
            var rows = wrapper.GetAllData("", "t_rows").Rows.Cast<DataRow>().Select(r => $"{r["ID"]}:{r["Name"]}:{r["Age"]}");
            // IDs are assigned 1, 2, 3 in insert order; deleting Bob (ID 2) leaves 1:Ann:31 and
            // 3:Cy:50, which also shows the update touched only Ann.
            Assert.Equal(new[] { "1:Ann:31", "3:Cy:50" }, rows);
        }

        [Fact]
        public async Task InsertIntoAMissingTableGivesTheError()
        {
            using var wrapper = Open();
            var error = await wrapper.InsertRowsAsync("", "t_missing", new List<Dictionary<string, object>> { Row("Ann", 1) });
            // The server's own message for the missing table comes back as the returned string,
            // not as an exception.
            Assert.Contains("t_missing' doesn't exist", error);
        }

        [Fact]
        public async Task ARolledBackInsertLeavesNoRow()
        {
            using var wrapper = WithTable("t_rollback");
            wrapper.BeginTransaction();
            await wrapper.InsertRowAsync("", "t_rollback", Row("Ann", 1), null);
            wrapper.RollbackTransaction();
            // The row inserted inside the transaction is gone after the rollback, so the read
            // finds zero rows.
            Assert.Empty(wrapper.GetAllData("", "t_rollback").Rows);
            // A row with no values takes every column's default.
            await wrapper.InsertRowAsync("", "t_rollback", null, null);
            // This insert runs after the rollback and adds exactly one row.
            Assert.Single(wrapper.GetAllData("", "t_rollback").Rows);
        }

        [Fact]
        public void ViewsAreCreatedAndEdited()
        {
            using var wrapper = WithTable("t_view");
            // Both view names are dropped first because the edit renames v_people to v_names, so
            // neither name is left over from an earlier run.
            wrapper.ExecuteNonQueryCommand("DROP VIEW IF EXISTS `v_people`");
            wrapper.ExecuteNonQueryCommand("DROP VIEW IF EXISTS `v_names`");
            wrapper.CreateView("", "v_people", "SELECT * FROM `t_view`");
            Assert.True(wrapper.IsViewExist("", "v_people"));
            wrapper.EditView("", "v_people", "v_names", "SELECT `Name` FROM `t_view`", true);
            // After the edit only v_names is listed among the names starting with v_, so the edit
            // replaces the old view rather than adding one beside it.
            Assert.Equal(new[] { "v_names" }, wrapper.GetDBAllViewInfo().Select(v => v.Name).Where(n => n.StartsWith("v_")));
            // The SELECT stored for the renamed view is read back from the server and must still
            // quote the Name column with backticks.
            Assert.Contains("`Name`", wrapper.GetViewSelectSql("", "v_names"));
        }

        [Fact]
        public async Task CustomSqlGivesRowsOrACount()
        {
            using var wrapper = WithTable("t_sql");
            // Each parameter maps a name to a value and an optional type code; null leaves the
            // type unset, and a non-query returns its affected row count, 1 here.
            var count = await wrapper.ExecuteSqlAsync("INSERT INTO t_sql (Name, Age) VALUES (@n, 5)", new Dictionary<string, (object, int?)> { ["@n"] = ("Ann", null) }, 30);
            Assert.Equal(1, count);
            // The value is the text "5" but the type code is MySqlDbType.Int32, and the query is
            // expected to match Age = 5; a query returns a DataTable.
            var table = (DataTable)await wrapper.ExecuteSqlAsync("SELECT Name FROM t_sql WHERE Age = @a", new Dictionary<string, (object, int?)> { ["@a"] = ("5", (int)MySqlConnector.MySqlDbType.Int32) }, 30);
            Assert.Equal("Ann", table.Rows[0][0]);
        }

        [Fact]
        public async Task AStoredProcedureIsCreatedListedAndRun()
        {
            using var wrapper = Open();
            wrapper.ExecuteNonQueryCommand("DROP PROCEDURE IF EXISTS `p_double`");
            // The migrate builder turns the procedure text into statements to run; exactly one is
            // expected, and it is run as a plain command.
            var create = new global::MySqlWrapper.SqlBuilder.MigrateSqlBuilder().GetCreateStoredProcedureSql("", "p_double", "CREATE PROCEDURE `p_double`(IN x INT, OUT y INT) BEGIN SET y = x * 2; END").Single();
            wrapper.ExecuteNonQueryCommand(create);
            var info = wrapper.GetStoredProcedureInfos().Single(p => p.Name == "p_double");
            // The procedure listing gives parameter names in declaration order, x then y.
            Assert.Equal(new[] { "x", "y" }, info.Parameters.Select(p => p.Name));
            var result = await wrapper.ExecuteStoredProcedureAsync("", "p_double", new List<FgcStoredProcedureParameter>
            {
                new() { Name = "x", Value = 21, DataType = "int" },
                new() { Name = "y", Direction = ParameterDirection.Output, DataType = "int" },
            });
            // Only the output parameter comes back in the result; with x = 21 the body sets y = 21
            // * 2 = 42.
            Assert.Equal(42, Convert.ToInt32(result.Parameters.Single().Value));
        }

        [Fact]
        public void AForeignKeyIsFound()
        {
            using var wrapper = WithTable("t_parent");
            wrapper.ExecuteNonQueryCommand("DROP TABLE IF EXISTS `t_child`");
            wrapper.ExecuteNonQueryCommand("CREATE TABLE `t_child` (`ID` INT PRIMARY KEY, `ParentID` BIGINT, CONSTRAINT `fk_child_parent` FOREIGN KEY (`ParentID`) REFERENCES `t_parent`(`ID`))");
            // The relation is picked out by constraint name, so other foreign keys in the database
            // do not disturb the test.
            var relation = wrapper.GetRelationTable().Single(r => r.ConstraintName == "fk_child_parent");
            Assert.Equal(("t_child", "ParentID", "t_parent", "ID"), (relation.FKTable, relation.FKColumn, relation.PKTable, relation.PKColumn));
            // The child is dropped so the next run's drop of t_parent is not blocked by the
            // foreign key.
            wrapper.ExecuteNonQueryCommand("DROP TABLE `t_child`");
        }
    }
}
