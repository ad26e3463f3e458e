namespace TiberoDbWrapper
{
    /// <summary>
    /// Selects which constraint kind an operation applies to. All covers both kinds.
    /// </summary>
    public enum TiberoWrapperConstraintType
    {
        PrimaryKey,
        Unique,
        All,
    }
}
