// Stand-in for SmartLocalization (LanguageManager, SmartCultureInfo): a small working
// replacement. Languages are the files Resources/Localization/<code>.txt beside the assembly
// (each a JSON object key -> text), read through Resources.Load<TextAsset>("Localization/<code>").
// The default language is "en". As in SmartLocalization, GetTextValue answers null for a key the
// loaded language lacks (src/ falls back on an empty value). Culture names come from .NET's
// CultureInfo (the code itself when unknown). The manager lives on a DontDestroyOnLoad
// GameObject created on first use, so a fresh engine starts again from "en".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
	[Serializable]
	public class SmartCultureInfo
	{
		public string languageCode, englishName, nativeName;
		public bool isRightToLeft;

		public SmartCultureInfo(string languageCode, string englishName, string nativeName, bool isRightToLeft)
		{ this.languageCode = languageCode; this.englishName = englishName; this.nativeName = nativeName; this.isRightToLeft = isRightToLeft; }

		public override string ToString() { return languageCode; }

		internal static SmartCultureInfo For(string code)
		{
			string english = code, native = code;
			bool rtl = code == "ar" || code == "he" || code == "fa" || code == "ur";
			try
			{
				var ci = new CultureInfo(code == "zh-CHT" ? "zh-Hant" : code == "zh-CHS" ? "zh-Hans" : code);
				if (!string.IsNullOrEmpty(ci.Name)) { english = ci.EnglishName; native = ci.NativeName; rtl |= ci.TextInfo.IsRightToLeft; }
			}
			catch (CultureNotFoundException) { }
			return new SmartCultureInfo(code, english, native, rtl);
		}
	}

	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	public class LanguageManager : MonoBehaviour
	{
		public const string DefaultLanguage = "en";
		static LanguageManager instance;
		readonly List<SmartCultureInfo> supported = new List<SmartCultureInfo>();
		Dictionary<string, string> texts = new Dictionary<string, string>();

		public ChangeLanguageEventHandler OnChangeLanguage;
		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("LanguageManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<LanguageManager>();
					instance.Load();
				}
				return instance;
			}
		}

		void Load()
		{
			supported.Clear();
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization");
			var codes = new List<string>();
			if (Directory.Exists(dir))
				foreach (var f in Directory.GetFiles(dir, "*.txt")) codes.Add(Path.GetFileNameWithoutExtension(f));
			codes.Sort(StringComparer.Ordinal);
			foreach (var c in codes) supported.Add(SmartCultureInfo.For(c));
			var start = codes.Contains(DefaultLanguage) || codes.Count == 0 ? DefaultLanguage : codes[0];
			if (!LoadLanguage(start)) CurrentlyLoadedCulture = SmartCultureInfo.For(DefaultLanguage);
		}

		bool LoadLanguage(string code)
		{
			var culture = supported.Find(c => c.languageCode == code);
			if (culture == null) return false;
			var asset = Resources.Load<TextAsset>("Localization/" + code);
			if (asset == null) return false;
			texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text) ?? new Dictionary<string, string>();
			CurrentlyLoadedCulture = culture;
			return true;
		}

		public List<SmartCultureInfo> GetSupportedLanguages() { return new List<SmartCultureInfo>(supported); }

		public void ChangeLanguage(string languageCode)
		{
			if (!LoadLanguage(languageCode))
			{
				Debug.LogError("LanguageManager: language not supported: " + languageCode);
				return;
			}
			if (OnChangeLanguage != null) OnChangeLanguage(this);
		}

		public string GetTextValue(string key)
		{
			string value;
			return key != null && texts.TryGetValue(key, out value) ? value : null;
		}
	}
}
