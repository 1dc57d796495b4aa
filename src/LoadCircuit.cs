using UnityEngine;
using System.Collections;

/// <summary>
/// The "LoadCircuit" loading scene: Show opens it, and its component then loads levelName,
/// after switching the texts to a new language when one was asked for.
/// </summary>
public class LoadCircuit : MonoBehaviour {
	public static string levelName;
	static string language;

	public static void Show(string level, string newLanguage = null) {
		levelName = level;
		language = newLanguage;
		Application.LoadLevel("LoadCircuit");
	}

	IEnumerator Start() {
		if (!string.IsNullOrEmpty(language)) {
			LocalizationManager.LoadLanguage(language);
			language = null;
		}
		// One frame on the loading screen before the level is asked for.
		yield return null;
		Application.LoadLevel(levelName);
	}
}
