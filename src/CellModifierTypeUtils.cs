using System.Collections.Generic;

public static class CellModifierTypeUtils
{
    static Dictionary<string, int> s_standardTypes = new Dictionary<string, int>()
    {
        { "00", (int)CellModifierType.Standard },
    };

    /// <summary>
    /// Maps two-character codes to enum names, since enum names cannot start with a digit; any
    /// other text passes through unchanged for enum parsing.
    /// </summary>
    public static string RestoreCellModifierNameFromAbbreviation(string text)
    {
        // some hack due to we can't use enum with leading number, so replace it with "Name"(for view perpous)
        if (text.Length != 2)
        {
            return text;
        }

        switch (text)
        {
            case "00":
                return "Standard";
            case "FF":
                return "FogOfWar";
        }

        return text;
    }
}
