// Replaces the publisher's SDK font helper for UnityEngine.UI.Text: it gives the font
// for the current language. The fonts are blank placeholders (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public static class NoodleUnityFonts
{
    private const string DEFAULT_LANGUAGE = "en-us";

    private static readonly Dictionary<string, Font> _fonts = new Dictionary<string, Font>();

    /// <summary>
    /// The language the fonts are for, a short name such as "en-us"; the game's Localizator sets
    /// it when it loads a language.
    /// </summary>
    public static string currentLanguage = DEFAULT_LANGUAGE;

    static NoodleUnityFonts()
    {
        Engine.Resetting += () =>
        {
            _fonts.Clear();
            currentLanguage = DEFAULT_LANGUAGE;
        };
    }

    /// <summary>
    /// The font of the current language. The game always passes "" and false (the plain font).
    /// </summary>
    public static Font getUnityFont(string fontName = "", bool isBold = false)
    {
        Font font;
        if (!_fonts.TryGetValue(currentLanguage, out font))
        {
            font = new Font();
            font.name = "NoodleFont " + currentLanguage;
            _fonts[currentLanguage] = font;
        }
        return font;
    }
}
