public static class ScreenPrefabs
{
    public static void Register()
    {
    }
}
