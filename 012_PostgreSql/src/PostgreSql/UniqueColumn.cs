/*
 * Plain holder pairing a column name with its unique-constraint name.
 */
namespace PostgreSql
{
    public class UniqueColumn
    {
        public string Colums_Name { get; set; }

        public string Constraint_Name { get; set; }
    }
}
