namespace velrabex
{
    /// <summary>
    /// Outcome of a process such as restoring purchases.
    /// </summary>
    public enum ProcessResult
    {
        Success,
        Fail
    }
}
