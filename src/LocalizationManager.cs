using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Texts of the language in use, read from Resources/Localization/&lt;Language&gt;: one entry a line,
/// "id TAB text [TAB font]", with \n for a line break. A language without a file falls back to English.
/// </summary>
public static class LocalizationManager {
	static Dictionary<string, LocationText> texts = new Dictionary<string, LocationText>();
	public static SystemLanguage UseLanguage { get; private set; }
	public static string UseLanguageString { get { return UseLanguage.ToString(); } }
	public static Action onLoadLanguage;

	public static void Init() {
		LoadLanguage(PlayerPrefs.GetString("Language", Application.systemLanguage.ToString()));
	}

	public static void LoadLanguage(string language) {
		SystemLanguage lang;
		TextAsset data = null;
		if (Enum.TryParse(language, out lang))
			data = Resources.Load<TextAsset>("Localization/" + lang);
		if (data == null) {
			lang = SystemLanguage.English;
			data = Resources.Load<TextAsset>("Localization/English");
		}
		texts.Clear();
		foreach (string line in data.text.Split('\n')) {
			string[] parts = line.TrimEnd('\r').Split('\t');
			if (parts.Length < 2) continue;
			texts[parts[0]] = new LocationText { text = parts[1].Replace("\\n", "\n"), font = parts.Length > 2 ? parts[2] : string.Empty };
		}
		UseLanguage = lang;
		PlayerPrefs.SetString("Language", lang.ToString());
		if (onLoadLanguage != null) onLoadLanguage();
	}

	public static LocationText GetText(string id) {
		LocationText lt;
		return id != null && texts.TryGetValue(id, out lt) ? lt : null;
	}
}
