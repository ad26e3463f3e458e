/*
 * Checks the exact SQL text the Oracle and Tibero builders and translators produce, with no
 * database behind them. The exception is the last test, which expects a connection to an address
 * with no listening server to fail with an Oracle error. The shared columns are an ID primary key,
 * a unique CODE and a QTY with default 1, and Amount is the changed QTY used in the migrate
 * checks. Masked replaces the generated suffix of constraint names so the expected strings can
 * stay fixed.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using Xunit;

namespace Backend.Tests
{
    // The SQL that the Oracle (020) and Tibero (015) helpers build; no server runs here.
    public class OracleBuildersTests
    {
        static readonly List<FgcColumnDefine> Columns = new()
        {
            new() { Name = "ID", DBType = "NUMBER(10)", Require = true, IsPrimaryKey = true },
            new() { Name = "CODE", DBType = "NVARCHAR2(20)", Require = true, IsUnique = true },
            new() { Name = "QTY", DBType = "NUMBER(10)", DefaultValue = 1 },
        };
        static readonly FgcColumnDefine Amount = new() { Name = "AMOUNT", DBType = "NUMBER(19)", DefaultValue = 1 };
        static readonly FgcPrimaryKeyDefine Key = new() { PrimaryKeys = { "ID" } };

        /// <summary>
        /// Constraint names end in a hex suffix after UK_, U_ or P_; each is rewritten to _x, so
        /// "UK_3fa9" becomes "UK_x".
        /// </summary>
        static string Masked(string sql) => System.Text.RegularExpressions.Regex.Replace(sql, "\"(UK|U|P)_[0-9a-f]+\"", "\"$1_x\"");

        [Fact]
        public void OracleMigrateSql()
        {
            var builder = new OracleWrapper.SqlBuilder.MigrateSqlBuilder();
            // Oracle's builder writes DEFAULT NULL for columns without a default, names the unique
            // constraint and leaves the primary key unnamed.
            Assert.Equal("CREATE TABLE \"APP\".\"ORDERS\" ( \"ID\" NUMBER(10) DEFAULT NULL NOT NULL,\"CODE\" NVARCHAR2(20) DEFAULT NULL NOT NULL,\"QTY\" NUMBER(10) DEFAULT 1 NULL,CONSTRAINT \"UK_x\" UNIQUE (\"CODE\") , PRIMARY KEY(\"ID\") )",
                Masked(builder.GetCreateTableSql("APP", "ORDERS", Columns, Key).Single()));
            Assert.Equal("ALTER TABLE \"APP\".\"ORDERS\" RENAME TO \"SALES\"", builder.GetRenameTableSql("APP", "ORDERS", "SALES").Single());
            // A column migrate is two statements, with the rename first so that MODIFY can name
            // the new column; the trailing spaces are part of the expected text.
            Assert.Equal(new[] { "ALTER TABLE \"APP\".\"ORDERS\" RENAME COLUMN \"QTY\" TO \"AMOUNT\"", "ALTER TABLE \"APP\".\"ORDERS\" MODIFY \"AMOUNT\" NUMBER(19)  " },
                builder.GetMigrateColumnSql("APP", "ORDERS", Columns[2], Amount));
        }

        [Fact]
        public void TiberoMigrateSql()
        {
            var builder = new TiberoDbWrapper.MigrateSqlBuilder();
            // Tibero's output differs: no DEFAULT NULL, both constraints named, and every
            // statement ending in a semicolon.
            Assert.Equal("CREATE TABLE \"APP\".\"ORDERS\" (\"ID\" NUMBER(10)  NOT NULL,\"CODE\" NVARCHAR2(20)  NOT NULL,\"QTY\" NUMBER(10) DEFAULT 1 NULL,CONSTRAINT \"U_x\" UNIQUE (\"CODE\"),CONSTRAINT \"P_x\" PRIMARY KEY (\"ID\"));",
                Masked(builder.GetCreateTableSql("APP", "ORDERS", Columns, Key).Single()));
            Assert.Equal("ALTER TABLE \"APP\".\"ORDERS\" RENAME TO \"SALES\";", builder.GetRenameTableSql("APP", "ORDERS", "SALES").Single());
            Assert.Equal(new[] { "ALTER TABLE \"APP\".\"ORDERS\" RENAME COLUMN \"QTY\" TO \"AMOUNT\";", "ALTER TABLE \"APP\".\"ORDERS\" MODIFY \"AMOUNT\" NUMBER(19);" },
                builder.GetMigrateColumnSql("APP", "ORDERS", Columns[2], Amount));
        }

        [Fact]
        public void OraclePagesWithRownumAndSplitsInListsAtAThousand()
        {
            var context = new SqlStringBuilderContext();
            var builder = new OracleWrapper.OracleSqlStringBuilder(context);
            var select = builder.BuildSelectString(new FgcSqlConditions
            {
                TableName = "ORDERS",
                BindingInfos = { new BindingInfo { ColumnName = "ID" } },
                SqlCondition = new GroupSqlCondition { Conditions = { new TextCESqlCondition { ColumnName = "CODE", Value = "" } } },
                TopCondition = new TopSqlConditionBase { TopCount = 10 },
                OffsetCondition = new OffsetSqlCondition { Offset = 20 },
            });
            // Top 10 after offset 20 becomes an inner ROWNUM <= 30 (20 + 10) and an outer OFFSET >
            // 20, giving rows 21 to 30; the empty text value is compared as IS NULL.
            Assert.Equal("SELECT * FROM (SELECT OFFSETTABLE.*, ROWNUM OFFSET FROM (SELECT ID from ORDERS where CODE IS NULL  ) OFFSETTABLE WHERE ROWNUM <= 30) WHERE OFFSET > 20", select);

            var parameters = new List<DbParameter>();
            // The 1500 values need 1500 parameters but are split into two IN lists joined by or,
            // none longer than a thousand.
            var inList = context.GetInQuerySqlString(new TextCESqlCondition(), parameters, "ID", Enumerable.Range(0, 1500).Cast<object>());
            Assert.Equal(1500, parameters.Count);
            Assert.Equal(2, inList.Split(" or ").Length);
            // Parameters are named with a colon and a running index starting at p0.
            Assert.StartsWith("(ID IN (:p0,", inList);
        }

        [Fact]
        public void FormulaFunctionsBecomeOracleSql()
        {
            var oracle = new SqlTranslatorContext();
            new OracleWrapper.OracleTranslator(oracle);
            var tibero = new SqlTranslatorContext();
            // The constructors register their functions on the given contexts; the objects
            // themselves are not kept.
            new TiberoDbWrapper.TiberoOledbServerTranslator(tibero);
            var text = new FgcTextNode { Text = "'abc'" };
            // Oracle guards Left with a length check and returns the whole text when it is shorter
            // than the count; Tibero uses SUBSTR directly.
            Assert.Equal("CASE WHEN LENGTH('abc') < 2 THEN 'abc' ELSE SUBSTR('abc', 1 ,2) END", oracle.TranslateFunction("Left", text, new FgcNumberNode { Text = "2" }));
            Assert.Equal("SUBSTR ('abc',1,2)", tibero.TranslateFunction("Left", text, new FgcNumberNode { Text = "2" }));
            foreach (var context in new[] { oracle, tibero })
            {
                Assert.Equal("LENGTH ('abc')", context.TranslateFunction("Len", text));
                // Both dialects give the same text for Len and Round.
                Assert.Equal("ROUND(1.25,1)", context.TranslateFunction("Round", new FgcNumberNode { Text = "1.25" }, new FgcNumberNode { Text = "1" }));
                // A function that returns a decimal is rounded to the precision Oracle keeps.
                Assert.Equal("ROUND(SUM(x), 10)", context.TranslateFunction("Sum", new FgcSyntaxNode { Text = "x" }));
                // MAX returns a stored value, which may be a date or text, so it is left unrounded.
                Assert.Equal("MAX(d)", context.TranslateFunction("Max", new FgcSyntaxNode { Text = "d" }));
            }
        }

        [Fact]
        public void AnUnreachableOracleServerGivesTheDriversError()
        {
            // Constructing the wrapper connects at once, so the failure surfaces from the
            // constructor as a DbException carrying an ORA- code.
            var error = Assert.ThrowsAny<DbException>(() => new OracleWrapper.Oracle("Data Source=127.0.0.1:1/XE;User Id=a;Password=b;Connection Timeout=5"));
            Assert.Contains("ORA-", error.Message);
        }
    }
}
