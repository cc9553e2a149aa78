using System.Collections.Generic;
using System.Linq;
using dorridor;
using SimpleJSON;
using UnityEngine;


namespace velrabex
{
    // Парсинг конфигурация игры
    public class MainConfig
    {
        private const string FILE_PATH = "config";
        private const string CONFIG_FILE_STORE = "app_configFileVersion";

        public const string GOOGLEPLAY_APP_ID = "YOUR_GOOGLEPLAY_APP_ID";
        public const string GOOGLEPLAY_APP_KEY = "YOUR_GOOGLEPLAY_LICENSE_KEY";
        public const string APPSTORE_APP_ID = "";
        public const string ITUNES_APP_ID = "";
        public const string PLAYFAB_ID = "YOUR_PLAYFAB_TITLE_ID";
        public const string PLAYFAB_LEADERBOARD = "LastLevel";
        public const int PLAYFAB_LEADERBOARD_MAX_USERS = 60;
        public const float E1_MOVE_SPEAD = 0.3f;
        public const int RECHARGE_TIME = 60; //time in seconds
        public const float BOOSTER_TIME = 5; //time in seconds
        public const int BOOSTER_MESSAGE_COUNT_LOSE = 4;
        public const int BOOSTER_MESSAGE_START_LEVEL = 4;
        public const int CRYSTALS_NEED = 10;
        public const int SHOW_RATEUS_AFTER_LEVEL = 20;
        public const int HOURS_BETWEEN_PROMPTS = 24;

        public static int MAX_RECHARGED_LIVES = 10;

        public static readonly int[] FACEBOOK_POPUP_LEVELS = {2, 5, 15, 25, 35, 45};

        public List<LocalizeDesc> Localizations = new List<LocalizeDesc>();

        [PostConstruct]
        public void PostConstruct()
        {
            Localizations.Add(new LocalizeDesc("en-us", SystemLanguage.English)); // en-us
            Localizations.Add(new LocalizeDesc("ru-ru", SystemLanguage.Russian, SystemLanguage.Ukrainian, SystemLanguage.Belarusian)); // ru-ru
            Localizations.Add(new LocalizeDesc("de-de", SystemLanguage.German));
            Localizations.Add(new LocalizeDesc("fr-fr", SystemLanguage.French));
            Localizations.Add(new LocalizeDesc("es-419", SystemLanguage.Spanish));
            Localizations.Add(new LocalizeDesc("es-es", SystemLanguage.Spanish));
            Localizations.Add(new LocalizeDesc("pt-br", SystemLanguage.Portuguese));
            Localizations.Add(new LocalizeDesc("it-it", SystemLanguage.Italian));
            Localizations.Add(new LocalizeDesc("ja-jp", SystemLanguage.Japanese));
            Localizations.Add(new LocalizeDesc("ko-kr", SystemLanguage.Korean));
            Localizations.Add(new LocalizeDesc("zh-cn", SystemLanguage.ChineseSimplified));
            Localizations.Add(new LocalizeDesc("zh-tw", SystemLanguage.ChineseTraditional));
            
            Load();
        }

        public string GetLanguageShortName(SystemLanguage language)
        {
            foreach (LocalizeDesc localize in Localizations)
            {
                foreach (var systemLanguage in localize.SystemLanguage)
                {
                    if (language == systemLanguage)
                    {
                        if ((language == SystemLanguage.Spanish) &&
                            ((GetLocaleCode().ToLower() == "es_es" || GetLocaleCode().ToLower() == "es-es" || GetLocaleCode().ToLower().Equals("es"))
                             && (localize.ShortName != "es-es")))
                        {
                            continue;
                        }

                        return localize.ShortName;
                    }
                }
            }
            return "en-us";
        }

        public string GetBundleIn()
        {
            return GOOGLEPLAY_APP_ID;
        }

        public static int GetVersion(string jsonText)
        {
            try
            {
                JSONNode node = JSON.Parse(jsonText);
                return node["v"].AsInt;
            }
            catch
            {
                return 0;
            }
        }


        public void Load()
        {
            Debug.Log("Load game config");
            TextAsset fileInResources = Resources.Load<TextAsset>(FILE_PATH);

            if (!Application.isPlaying)
            {
                Parse(fileInResources.text);
                return;
            }

            StorageService storage = new StorageService();
            try
            {
                int storageCfgVersion = storage.Exists(CONFIG_FILE_STORE) ? GetVersion(storage.Get(CONFIG_FILE_STORE)) : -1;
                int diskCfgVersion = GetVersion(fileInResources.text);
                if (diskCfgVersion > storageCfgVersion)
                {
                    Parse(fileInResources.text);
                    SaveConfig(fileInResources.text);
                    Debug.Log("use config from disc!");
                }
                else
                {
                    Parse(storage.Get(CONFIG_FILE_STORE));
                    Debug.Log("use config from storage!");
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("cannot load store config! Use from disk. Error:" + e);
                Parse(fileInResources.text);
                storage.Remove(CONFIG_FILE_STORE);
            }
        }

        public bool Parse(string data)
        {
            try
            {
                JSONNode node = JSON.Parse(data);

                int version = node["v"].AsInt;
                Debug.Log("Load version " + version);

                Debug.Log(node);
            }
            catch
            {
                Debug.LogError("error when parse config file!");
                return false;
            }

            return true;
        }

        public static void SaveConfig(string jsonText)
        {
            StorageService store = new StorageService();
            store.Set(CONFIG_FILE_STORE, jsonText, false);
        }

        private static string GetLocaleCode()
        {
            string locale = "en_GB";
#if PLATFORM_ANDROID
            using (AndroidJavaClass lc = new AndroidJavaClass("java.util.Locale"))
            {
                if (lc != null)
                {
                    using (AndroidJavaObject locale_obj = lc.CallStatic<AndroidJavaObject>("getDefault"))
                    {
                        if (locale_obj != null)
                        {
                            locale = locale_obj.Call<string>("getLanguage") + "_" + locale_obj.Call<string>("getCountry");
                            Debug.Log("Android lang: " + locale);
                        }
                        else
                        {
                            Debug.Log("locale null");
                        }

                    }
                }
                else
                {
                    Debug.Log("cls null");
                }
            }
            Debug.Log("Locale: " + locale);
#endif
            return locale;
        }
    }

    public class LocalizeDesc
    {
        public LocalizeDesc(string shortName, params SystemLanguage[] systemLanguage)
        {
            SystemLanguage = systemLanguage;
            ShortName = shortName;
        }

        public bool IsExistLanguage(SystemLanguage language)
        {
            return SystemLanguage.Any(l => l == language);
        }

        public SystemLanguage[] SystemLanguage { get; private set; }

        public string ShortName { get; private set; }
    }
}
