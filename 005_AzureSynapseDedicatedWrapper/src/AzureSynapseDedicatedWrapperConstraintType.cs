/*
 * Enumerates three kinds of column constraint: default value, unique and primary key.
 */
namespace AzureSynapseDedicatedWrapper
{
    internal enum AzureSynapseDedicatedWrapperConstraintType
    {
        Default,
        Unique,
        PrimaryKey
    }
}
