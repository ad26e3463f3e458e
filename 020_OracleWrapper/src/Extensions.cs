/*
 * Builds an Oracle command that binds parameters by name, bypasses the statement cache, fetches
 * whole LONG values and runs inside the given transaction.
 */
using Oracle.ManagedDataAccess.Client;

namespace OracleWrapper
{
    public static class Extensions
    {
        public static OracleCommand CreateCommandEx(this OracleConnection connection, OracleTransaction transaction)
        {
            var cmd = connection.CreateCommand();
            cmd.BindByName = true;

            cmd.AddToStatementCache = false;
            cmd.InitialLONGFetchSize = -1;

            // 分配事务
            cmd.Transaction = transaction;

            return cmd;
        }
    }
}
