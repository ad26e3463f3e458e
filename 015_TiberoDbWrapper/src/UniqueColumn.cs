/*
 * Pairs a column name with the name of a unique constraint.
 */
namespace TiberoDbWrapper
{
    public class UniqueColumn
    {
        public string? Colums_Name
        {
            get; set;
        }

        public string? Constraint_Name
        {
            get; set;
        }
    }

}
