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
	[SerializeField] AnimationsManager animations;
	[SerializeField] GameSettings settings;
	[SerializeField] Store store;
	[SerializeField] UIMessagePopUp messages;
	[SerializeField] UIParentalControl parentalControl;
	[SerializeField] UnlockPack unlockPack;
	[SerializeField] UpgradeStats upgradeStats;
	[SerializeField] ToonUserName toonUserName;
	[SerializeField] UILabel txMoney;
	[SerializeField] UILabel txDiamonds;
	bool garageVisited;

	/// <summary>
	/// Sets up the screens nothing else sets up, message and parental pop-ups first (the others show them).
	/// </summary>
	void Awake() {
		uiManager = this;
		BlockBackButton = false;
		messages.Setup();
		parentalControl.Setup();
		store.Setup();
		unlockPack.Setup();
		popUpAge.Setup();
		animations.Setup();
		settings.Setup();
		characters.Setup();
		uiCustomize.Setup();
		upgradeStats.Setup();
		tournamentManager.Setup();
		Money.PurchaseData();
		ShowEconomy();
	}

	/// <summary>
	/// Opens the zone the menu was left in (set by the result and pause screens before returning).
	/// </summary>
	void Start() {
		Open(UIZone);
	}

	void OnDestroy() {
		uiManager = null;
	}

	void Update() {
		// Settings handle their own back key; a pop-up blocks it.
		if (Input.GetKeyDown(KeyCode.Escape) && !BlockBackButton && UIZone != Zone.Settings) OnClickBack();
	}

	/// <summary>
	/// Steps out of the current zone; back on the main zone quits.
	/// </summary>
	public void OnClickBack() {
		switch (UIZone) {
		case Zone.Main: Application.Quit(); break;
		case Zone.SelectMode: Open(Zone.Main); break;
		case Zone.Tournament: Open(Zone.SelectMode); break;
		case Zone.Vehicle: case Zone.Stats: case Zone.Character:
			NGUITools.SetActive(uiCustomize.gameObject, false);
			Open(GT.Game == GT.TypeGame.Cups ? Zone.Tournament : Zone.SelectMode);
			break;
		}
	}

	void Open(Zone z) {
		UIZone = z;
		NGUITools.SetActive(tournamentManager.gameObject, z == Zone.Tournament);
		if (z == Zone.Vehicle || z == Zone.Stats || z == Zone.Character) {
			// The garage picks its tab from UIZone when it first starts; later visits open the bike tab.
			bool visited = garageVisited;
			garageVisited = true;
			NGUITools.SetActive(uiCustomize.gameObject, true);
			if (visited) uiCustomize.ChangeCustomVehicle();
			return;
		}
		AnimationsManager.Change(z);
	}

	public void OnClickPlay() {
		Open(Zone.SelectMode);
	}

	public void OnClickAdventure() {
		GT.Game = GT.TypeGame.Adventure;
		GM.inTournament = true;
		Open(Zone.Vehicle);
	}

	/// <summary>
	/// The weekly cups need a cartoon user name first.
	/// </summary>
	public void OnClickCups() {
		if (CryptoPlayerPrefs.GetInt("ToonUserName", 0) == 0) {
			toonUserName.SelectUserName(OnClickCups);
			return;
		}
		GT.Game = GT.TypeGame.Cups;
		GM.inTournament = true;
		Open(Zone.Tournament);
	}

	/// <summary>
	/// Race: a cup's circuit, or the adventure tournaments of the 3D menu.
	/// </summary>
	public void OnClickGo() {
		if (GT.Game == GT.TypeGame.Adventure) {
			IM.startsIn = IM.StartPoint.Tournament;
			LoadCircuit.Show("InteractiveInterface");
		} else {
			// As the 3D garage does: a cup race makes the next one cost a fee, one more each race up to 10.
			int price = CryptoPlayerPrefs.GetInt(CupsManager.InfoTrack.id + "-PlayPriceDiamond", 0) + 1;
			CryptoPlayerPrefs.SetInt(CupsManager.InfoTrack.id + "-PlayPriceDiamond", Mathf.Min(price, 10));
			CryptoPlayerPrefs.SetInt(CupsManager.InfoTrack.id + "-Unlocked", 0);
			LoadCircuit.Show(CupsManager.InfoTrack.circuit);
		}
	}

	public void OnClickSettings() {
		GameSettings.Show();
	}

	public void OnClickStore() {
		Store.ShowStore();
	}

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
		Money.HeaderMoney(txMoney);
		Money.HeaderDiamonds(txDiamonds);
	}

	public void GarageTournament() {
		Open(Zone.Vehicle);
	}
}
