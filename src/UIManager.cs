using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Manager of the NGUI menu scene: the current zone, the back-key block, the loader and the
/// connectivity probe.
/// </summary>
public class UIManager : MonoBehaviour {
	public enum Zone { Main, SelectMode, Tournament, Vehicle, Stats, Character, Settings }

	public static UIManager uiManager;
	public static Zone UIZone;
	public static bool BlockBackButton;

	[SerializeField] GameObject loader;
	public UIPopUp popUpAge;
	public UICustomize uiCustomize;
	public UICharacters characters;
	public TournamentsManager tournamentManager;
	public Transform MaskGarage;

	public static void Loader(bool show) {
		if (uiManager != null && uiManager.loader != null)
			NGUITools.SetActive(uiManager.loader, show);
	}

	/// <summary>
	/// Labels need the dynamic-font refresh only for Russian.
	/// </summary>
	public static bool DynamicFont() {
		return LocalizationManager.UseLanguage == SystemLanguage.Russian;
	}

	/// <summary>
	/// Probes the ranking server named by the GAME_SERVER setting, waiting at most 3 seconds;
	/// with no server set there is no connection.
	/// </summary>
	public static IEnumerator CheckInternet(Action onConnected, Action onNoConnection) {
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		WWW probe = string.IsNullOrEmpty(server) ? null : new WWW(server.TrimEnd('/') + "/");
		float start = Time.realtimeSinceStartup;
		while (probe != null && !probe.isDone && Time.realtimeSinceStartup - start < 3f)
			yield return null;
		if (probe != null && probe.isDone && probe.error == null) onConnected();
		else onNoConnection();
	}

	public void ShowEconomy() {
		// pending: refresh the coin and diamond header from Money (MainUI issue)
	}

	public void GarageTournament() {
		// pending: go from a tournament card to the garage (MainUI issue)
	}
}
