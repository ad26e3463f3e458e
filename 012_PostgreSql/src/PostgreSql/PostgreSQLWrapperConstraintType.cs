/*
 * Enumerates the constraint kinds primary key, unique and foreign key, plus All.
 */
namespace PostgreSql
{
    public enum PostgreSQLWrapperConstraintType
    {
        PrimaryKey,
        Unique,
        ForeignKey,
        All,
    }
}
