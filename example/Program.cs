using System;

// The start: does Unity's part for the game (the scene, the prefabs, the frames and the input).
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("Game " + CurrentBundleVersion.version);
        return 0;
    }
}
