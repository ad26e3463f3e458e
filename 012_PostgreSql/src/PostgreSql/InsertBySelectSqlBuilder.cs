/*
 * Configures InsertSqlBuilder with SelectValueOption.SELECT, so the rows to insert come from the
 * given SELECT text placed after the column list. No values or parameters are passed.
 */
using System.Collections.Generic;
using System.Linq;

namespace PostgreSql
{
    public class InsertBySelectSqlBuilder : InsertSqlBuilder
    {
        public const string replaceCommandStr = "REPLACE INTO";
        public InsertBySelectSqlBuilder(string tableSchema, string tableName, string columnStr, string select_stmt)
            : base(tableSchema, tableName, SelectValueOption.SELECT, columnStr, null, null, select_stmt, null)
        { 
        }

        public string GetInsertBySelectSql()
        {
            return getInsertBaseSql();
        }

        public string GetInsertOrReplaceBySelectSql()
        {
            List<string> sqlItemList = new List<string>();
            sqlItemList.Add(replaceCommandStr);

            // Appends the table name as given (without schema wrapping), the optional column list
            // and the SELECT text after the REPLACE INTO keyword.
            GetBaseInsertSqlList(sqlItemList);

            return string.Join(" ", sqlItemList) + " RETURNING *;";
        }
    }
}
