/*
 * Builds statements that create a PostgreSQL procedure and, when its name changes, remove the old
 * one.
 */
using System.Collections.Generic;

namespace PostgreSql
{
    public class StoredProcedureSqlBuilder
    {
        internal string GetCreateProcedureSql(string destSchema, string storedProcedureName, string createDefinition)
        {
            // The definition text follows CREATE OR REPLACE PROCEDURE verbatim, so it must contain
            // the procedure's name, arguments and body.
            var sql = $"CREATE OR REPLACE PROCEDURE {createDefinition}";
            return sql;
        }

        internal IEnumerable<string> GetMigrateProcedureSql(string destSchema, string oldStoredProcedureName, string newStoredProcedureName, string createDefinition)
        {
            yield return GetCreateProcedureSql(destSchema, newStoredProcedureName, createDefinition);
            // The new procedure is created before the old one is dropped. When the names are
            // equal, CREATE OR REPLACE alone updates it and no drop is emitted; the comparison is
            // ordinal and case-sensitive.
            if (oldStoredProcedureName != newStoredProcedureName)
            {
                yield return $"DROP PROCEDURE {NpgsqlDButilities.Instance.GetWrapperFullName(oldStoredProcedureName, destSchema)}";
            }
        }
    }
}
