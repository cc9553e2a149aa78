using System.Collections.Generic;

public static class PieceTypeUtils
{
    static Dictionary<string, int> s_blue = new Dictionary<string, int>()
    {
        { "00", (int)PieceType.Free },
    };

    static Dictionary<string, int> s_consolidated = new Dictionary<string, int>()
    {

    };

    /// <summary>
    /// Only "00" is mapped, to Free; other codes must already be valid PieceType names.
    /// </summary>
    public static string RestorePieceNameFromAbbreviation(string text)
    {
        // some hack due to we can't use enum with leading number, so replace it with "Name"(for view perpous)
        if (text.Length != 2)
        {
            return text;
        }

        switch (text)
        {
            case "00":
                return "Free";
        }
        return text;
    }

    /// <summary>
    /// Inverse of RestorePieceNameFromAbbreviation; names other than Free are returned unchanged.
    /// </summary>
    public static string RestoreAbbreviationFromPieceName(string text)
    {
        switch (text)
        {
            case "Free":
                return "00";
        }
        return text;
    }
}
