// Replaces the publisher's SDK font helper for TextMesh Pro: it gives the font asset
// for the current language (NoodleUnityFonts.currentLanguage). The assets are blank placeholders.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static class NoodleTMProFonts
{
    private static readonly Dictionary<string, TMP_FontAsset> _fonts = new Dictionary<string, TMP_FontAsset>();

    static NoodleTMProFonts()
    {
        Engine.Resetting += () => _fonts.Clear();
    }

    /// <summary>
    /// The font asset of the current language. The game always passes "" (the plain font).
    /// </summary>
    public static TMP_FontAsset getTMPFont(string fontName)
    {
        string language = NoodleUnityFonts.currentLanguage;
        TMP_FontAsset font;
        if (!_fonts.TryGetValue(language, out font))
        {
            font = ScriptableObject.CreateInstance<TMP_FontAsset>();
            font.name = "NoodleTMPFont " + language;
            _fonts[language] = font;
        }
        return font;
    }
}
