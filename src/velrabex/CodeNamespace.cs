namespace Code
{
    /// <summary>
    /// Empty placeholder: LevelController imports the namespace Code but uses nothing from it, and a
    /// namespace exists only with a type in it.
    /// </summary>
    internal static class CodeNamespace
    {
    }
}
