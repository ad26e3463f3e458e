/*
 * Names two MySQL constraint kinds, unique and primary key.
 */
namespace MySql
{
    internal enum MysqlWrapperConstraintType
    {
        Unique,
        PrimaryKey,
    }
}
