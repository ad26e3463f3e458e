/*
 * Names three SQL keywords as options: VALUES, SELECT and DEFAULT.
 */
namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    public enum SelectValueOption
    {
        VALUES,
        SELECT,
        DEFAULT,
    }
}
