/*
 * Builds statements that create or migrate an Oracle stored procedure from a full definition text.
 */
using System.Collections.Generic;

namespace OracleWrapper.SqlBuilder
{
    internal class StoredProcedureSqlBuilder
    {
        /// <summary>
        /// Uses only createDefinition, which must begin with PROCEDURE; the schema and name
        /// arguments do not enter the text.
        /// </summary>
        public string GetCreateProcedureSql(string tableSchema, string storedProcedureName, string createDefinition)
        {
            return "CREATE OR REPLACE " + createDefinition;
        }

        // 先Drop，再Create
        public IEnumerable<string> GetMigrateProcedureSql(string tableSchema, string oldStoredProcedureName, string newStoredProcedureName, string createDefinition)
        {
             // 存储过程不允许改名
            yield return "DROP PROCEDURE " + OracleDBUtilities.Instance.GetWrapperFullName(oldStoredProcedureName, tableSchema);
            // The new procedure is created from the definition alone, so its name comes from that
            // text.
            yield return GetCreateProcedureSql(tableSchema, newStoredProcedureName, createDefinition);
        }

    }
}
