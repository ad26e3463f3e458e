/*
 * Yields the statements that create or replace a stored procedure, with the caller supplying the
 * complete CREATE text. Migration drops the old procedure by its schema-qualified name first, so
 * the new definition can reuse that name.
 */
using System.Collections.Generic;

namespace AzureSynapseDedicatedWrapper;

internal class StoredProcedureSqlBuilder
{
    public string GetCreateProcedureSql(string tableSchema, string procedureName, string createDefinition)
    {
        // The definition text is returned unchanged.
        return createDefinition;
    }

    public IEnumerable<string> GetMigrateProcedureSql(string tableSchema, string oldProcedureName, string newProcedureName, string createDefinition)
    {
        yield return $"DROP PROCEDURE {AzureSynapseDButilities.Instance.GetWrapperFullName(oldProcedureName, tableSchema)};";
        yield return createDefinition;
    }
}
