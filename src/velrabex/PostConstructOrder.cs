namespace velrabex
{
    /// <summary>
    /// Priorities for [PostConstruct(int)]: constants, since an attribute argument of type int cannot
    /// take an enum value. A plain [PostConstruct] has priority 0, the first.
    /// </summary>
    public static class PostConstructOrder
    {
        public const int SECOND = 1;
    }
}
