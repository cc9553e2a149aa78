/*
 * Accepts level-parsing trace messages and discards them without output.
 */
using UnityEngine;

public static class LevelConfigDebug
{
    public static void Log(string message)
    {
    }

}
