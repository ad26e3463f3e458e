/*
 * Builds SQL for stored procedures: creation runs the given definition unchanged, and migration
 * drops the old procedure by its schema-qualified name before running the definition again.
 */
using System.Collections.Generic;

namespace SqlServerWrapper
{
    class StoredProcedureSqlBuilder
    {
        public string GetCreateProcedureSql(string tableSchema, string procedureName, string createDefinition)
        {
            return createDefinition;
        }

        public IEnumerable<string> GetMigrateProcedureSql(string tableSchema, string oldProcedureName, string newProcedureName,string createDefinition)
        {
            yield return "DROP PROCEDURE " + SqlServerDButilities.Instance.GetWrapperFullName(oldProcedureName,tableSchema) + ";";
            yield return createDefinition;
        }
    }
}
