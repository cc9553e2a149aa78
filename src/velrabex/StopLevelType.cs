namespace velrabex
{
    /// <summary>
    /// How a level ends.
    /// </summary>
    public enum StopLevelType
    {
        Win,
        WinBoss,
        Lose,
        Fail
    }
}
