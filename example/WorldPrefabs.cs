public static class WorldPrefabs
{
    public static void Register()
    {
    }
}
