/*
 * Declares three named options, VALUES, SELECT and DEFAULT, with default underlying values 0, 1
 * and 2.
 */
namespace PostgreSql
{
    public enum SelectValueOption
    {
        VALUES,

        SELECT,

        DEFAULT
    }
}
