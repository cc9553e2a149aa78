using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace velrabex
{
	/// <summary>
	/// The game's texts in the chosen language. Each language has a string table, a JSON object of
	/// key → text in Resources "localization/" + the language's short name (MainConfig's
	/// Localizations: "en-us", "ru-ru", ...). The keys start with '%'.
	/// </summary>
	public class Localizator
	{
		private const string TABLES_PATH = "localization/";

		private static Localizator _instance;

		public static Localizator Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Localizator();
				}
				return _instance;
			}
		}

		private string _language;

		private JSONNode _table;

		/// <summary>
		/// Loads the language's table; the fonts follow the language.
		/// </summary>
		public void UpdateLocal(string language)
		{
			TextAsset asset = Resources.Load<TextAsset>(TABLES_PATH + language);
			if (asset == null)
			{
				Debug.LogError("Localizator: no string table " + TABLES_PATH + language);
				return;
			}
			_table = JSON.Parse(asset.text);
			_language = language;
			NoodleUnityFonts.currentLanguage = language;
		}

		/// <summary>
		/// The text of key in the current language; the key itself when the table lacks it.
		/// </summary>
		public string Get(string key)
		{
			JSONNode text = _table != null ? _table[key] : null;
			if (text == null)
			{
				Debug.LogWarning("Localizator: no text for " + key + " in " + _language);
				return key;
			}
			return text.Value;
		}

		/// <summary>
		/// Shows the text of key in the label, in the current language's font.
		/// </summary>
		public void UpdateText(Text label, string key)
		{
			label.font = NoodleUnityFonts.getUnityFont();
			label.text = Get(key);
		}
	}
}
