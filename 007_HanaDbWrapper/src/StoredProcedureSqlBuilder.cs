/*
 * Builds the statements that create a stored procedure and that move one to a new name during
 * migration.
 */
using HanaDbWrapper;

namespace HanaDbWrapper
{
    /// <summary>
    /// 对应数据库的存储过程
    /// </summary>
    public class StoredProcedureSqlBuilder
    {
        internal static string GetCreateProcedureSql(string destSchema, string storedProcedureName, string createDefinition)
        {
            // The text after PROCEDURE comes only from createDefinition.
            return $"CREATE OR REPLACE PROCEDURE {createDefinition}";
        }

        internal static IEnumerable<string> GetMigrateProcedureSql(string destSchema, string oldStoredProcedureName, string newStoredProcedureName, string createDefinition)
        {
            yield return GetCreateProcedureSql(destSchema, newStoredProcedureName, createDefinition);

            // The new procedure is created first. The old one is dropped only when the names
            // differ, compared with case-sensitive string equality.
            if (oldStoredProcedureName != newStoredProcedureName)
            {
                yield return "DROP PROCEDURE " + HanaDbUtilities.Instance.GetWrapperFullName(oldStoredProcedureName, destSchema);
            }
        }
    }
}
