/*
 * Enumerates the constraint kinds a caller can select: PrimaryKey, Unique and All.
 */
using GrapeCity.Forguncy.Plugin;
using ForguncyCoreUtilities;
using Oracle.ManagedDataAccess.Types;

namespace OracleWrapper
{
    public enum OracleWrapperConstraintType
    { 
        PrimaryKey,
        Unique,
        All,
    }
}
