namespace Gantt.Model
{
    /// <summary>Which two of start, end and duration a task gives; the third is worked out from them.</summary>
    public enum InitialCalculationMode
    {
        UseStartAndDuration,
        UseEndAndDuration,
        UseStartAndEnd,
    }
}
