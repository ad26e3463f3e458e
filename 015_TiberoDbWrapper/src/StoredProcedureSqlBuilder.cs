/*
 * Produces procedure creation SQL by returning the given definition text unchanged, ignoring the
 * schema and name. Migration drops the old procedure by its schema-qualified name and then yields
 * the new definition.
 */
using System.Collections.Generic;

namespace TiberoDbWrapper
{
    class StoredProcedureSqlBuilder
    {
        public string GetCreateProcedureSql(string tableSchema,string storedProcedureName, string createDefinition)
        {
            return createDefinition;
        }

        public IEnumerable<string> GetMigrateProcedureSql(string tableSchema,string oldStoredProcedureName, string newStoredProcedureName, string createDefinition)
        {
            yield return $"DROP PROCEDURE {TiberoDButilities.Instance.GetWrapperFullName(oldStoredProcedureName,tableSchema)};";
            yield return $"{createDefinition}";
        }
    }
}
