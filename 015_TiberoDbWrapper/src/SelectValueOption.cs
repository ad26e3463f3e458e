namespace TiberoDbWrapper
{
    /// <summary>
    /// What follows the column list of an INSERT: DEFAULT VALUES, or VALUES with the values text;
    /// any other option takes the select statement.
    /// </summary>
    public enum SelectValueOption
    {
        VALUE,
        DEFAULT,
        SELECT,
    }
}
