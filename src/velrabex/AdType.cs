namespace velrabex
{
    /// <summary>
    /// The rewarded video the shop is showing: none, one for lives, one for boosters.
    /// </summary>
    public enum AdType
    {
        None,
        Lives,
        Boosters
    }
}
