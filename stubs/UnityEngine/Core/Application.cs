// Stands in for Unity's Application: a playing mobile build, the language from GAME_LANGUAGE,
// Quit() raising Engine.QuitRequested, logMessageReceived raised by Debug.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static SystemLanguage? _language;

        public static event LogCallback logMessageReceived;

        public static bool isPlaying
        {
            // Unity reports false in the Editor outside Play mode; here always true.
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            // Always Android, unlike Unity, which reports the real platform.
            get { return RuntimePlatform.Android; }
        }

        public static int targetFrameRate { get; set; } = -1;

        // GAME_LANGUAGE: a SystemLanguage name; English when unset or unknown.
        public static SystemLanguage systemLanguage
        {
            get
            {
                if (_language == null)
                {
                    var setting = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
                    // Read once and cached until Reset; "french" gives French, an undefined number
                    // such as "99" gives English.
                    _language = Enum.TryParse(setting, true, out SystemLanguage value) && Enum.IsDefined(typeof(SystemLanguage), value)
                        ? value
                        : SystemLanguage.English;
                }
                return _language.Value;
            }
        }

        public static void Quit()
        {
            // Unity closes the player; here Quit only saves PlayerPrefs and sets
            // Engine.QuitRequested.
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var handlers = logMessageReceived;
            if (handlers == null)
                return;
            try
            {
                handlers(condition, stackTrace ?? "", type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[Exception] in logMessageReceived handler: " + e);
            }
        }

        internal static void Reset()
        {
            _language = null;
            targetFrameRate = -1;
            logMessageReceived = null;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    // Unity's SystemLanguage, same order and values.
    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
    }
}
