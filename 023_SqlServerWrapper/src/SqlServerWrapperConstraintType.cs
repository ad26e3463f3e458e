/*
 * Lists the kinds of table constraint the SQL Server wrapper distinguishes.
 */
namespace SqlServerWrapper
{
    internal enum SqlServerWrapperConstraintType
    {
        Default,
        Unique,
        PrimaryKey,
        ForeignKey
    }
}
