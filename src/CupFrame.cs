using UnityEngine;
using System;
using SimpleJSON;

/// <summary>
/// One weekly cup card of the 3D cups page (twin of UITournament): best series time, the fee to
/// play again, this week's and last week's ranking, and the pick that fills CupsManager.InfoTrack
/// and goes on to the garage.
/// </summary>
public class CupFrame : MonoBehaviour
{
	public CupsManager.CupData Data;
	public TextMesh txName, txTrackTime, txPriceToPlay;
	public Renderer trackImage;
	public Transform currentRanking, lastRanking;
	public BasicButton btnCurrentWeek, btnLastWeek, btnPlay;
	public BuyTournament buyTournament;
	TournamentsManager.UserRanking BestUser;
	int serieNumber = -1;
	int priceToPlay;
	bool CanPlayTournament, lastRankingUpdated;

	static readonly string[] ids = { CupsManager.GumballId, CupsManager.Ben10Id, CupsManager.RegularShowId, CupsManager.AdventureTimeId, CupsManager.RetroId, CupsManager.StevenId, CupsManager.ClarenceId };

	void Start()
	{
		btnCurrentWeek.onClick += () => ShowWeek(true);
		btnLastWeek.onClick += () => ShowWeek(false);
		btnPlay.onClick += OnClickPlayTournament;
	}

	bool Paid { get { return CryptoPlayerPrefs.GetInt(Data.id + "-Unlocked", 1) == 1; } }

	public void Setup()
	{
		if (Data.id == CupsManager.RetroId)
			Data.charracters[0] = CupsManager.PoffPowerGirls[GhostPrefs.GetInt("CurrentGirl", 0)];
		// Cups T0 to T6 are series 1 to 7.
		serieNumber = Array.IndexOf(ids, Data.id);
		if (serieNumber >= 0) serieNumber++;
		txName.text = Data.name;
		string key = Data.id + "-SerieTime";
		txTrackTime.text = CryptoPlayerPrefs.HasKey(key) ? TimeFormat(TimeSpan.FromSeconds(CryptoPlayerPrefs.GetFloat(key))) : "--:--:--";
		priceToPlay = CryptoPlayerPrefs.GetInt(Data.id + "-PlayPriceDiamond", 0);
		txPriceToPlay.text = priceToPlay > 0 && !Paid ? priceToPlay.ToString() : string.Empty;
	}

	void ShowWeek(bool current)
	{
		if (!CanPlayTournament || (!current && !lastRankingUpdated)) return;
		currentRanking.gameObject.SetActive(current);
		lastRanking.gameObject.SetActive(!current);
	}

	/// <summary>
	/// The fee, once it is due again after a race, is paid in diamonds through BuyTournament.
	/// </summary>
	void OnClickPlayTournament()
	{
		if (!CanPlayTournament) return;
		if (!Paid && priceToPlay > 0) {
			buyTournament.value.text = priceToPlay.ToString();
			BuyTournament.Show(this, trackImage.material.mainTexture);
		} else {
			GoToThisTournament();
		}
	}

	/// <summary>
	/// Fills the rows of a ranking with this cup's series (the reply lists them in order, series 1
	/// first), hiding rows left over; the first user is the best.
	/// </summary>
	TournamentsManager.UserRanking Fill(Transform rows, string reply)
	{
		JSONNode users = JSON.Parse(reply)["series"][0][serieNumber - 1]["users"];
		TournamentsManager.UserRanking best = null;
		for (int i = 0; i < rows.childCount; i++) {
			rows.GetChild(i).gameObject.SetActive(users[i] != null);
			if (users[i] == null) continue;
			TournamentsManager.UserRanking ur = new TournamentsManager.UserRanking {
				id = users[i]["userId"], name = users[i]["userName"], time = users[i]["time"].AsFloat, position = i + 1
			};
			if (i == 0) best = ur;
			rows.GetChild(i).GetComponent<UIRankingItem>().UserPropieties(ur.name, ur.time, ur.position.ToString());
		}
		return best;
	}

	public void ResetTournament()
	{
		CryptoPlayerPrefs.DeleteKey(Data.id + "-SerieTime");
		CryptoPlayerPrefs.DeleteKey(Data.id + "-PlayPriceDiamond");
		CryptoPlayerPrefs.DeleteKey(Data.id + "-Unlocked");
		CanPlayTournament = false;
		lastRankingUpdated = false;
		if (Data.id == CupsManager.RetroId) {
			int currentGirl = GhostPrefs.GetInt("CurrentGirl", 0) + 1;
			GhostPrefs.SetInt("CurrentGirl", currentGirl < 3 ? currentGirl : 0);
		}
	}

	/// <summary>
	/// "trace" is the 1-based index of this week's circuit.
	/// </summary>
	public void UpdateRankingSuccess(string success)
	{
		Data.currentTrack = JSON.Parse(success)["trace"].AsInt;
		trackImage.material.mainTexture = (Texture)Resources.Load("Textures/Levels/" + Data.circuit[Data.currentTrack - 1], typeof(Texture));
		BestUser = Fill(currentRanking, success);
		CanPlayTournament = true;
		ShowWeek(true);
	}

	public void UpdatePreviousWeekSuccess(string success)
	{
		Fill(lastRanking, success);
		lastRankingUpdated = true;
	}

	void GoToThisTournament()
	{
		CupsManager.InfoTrack.id = Data.id;
		CupsManager.InfoTrack.tournamentName = Data.name;
		CupsManager.InfoTrack.SerieNumber = serieNumber;
		CupsManager.InfoTrack.circuit = Data.circuit[Data.currentTrack - 1];
		CupsManager.InfoTrack.order = Data.currentTrack;
		CupsManager.InfoTrack.playerNames = Data.charracters;
		// Both bounds of the AI difficulty are raised by 10 percent.
		CupsManager.InfoTrack.difficultyMin = Data.difficultyMin * 1.1f;
		CupsManager.InfoTrack.difficultyMax = Data.difficultyMax * 1.1f;
		CupsManager.InfoTrack.BestRanking = BestUser;
		CupsManager.InfoTrack.laps = 3;
		OptionsController.TC.GotoCustomize();
	}

	public static string TimeFormat(TimeSpan time)
	{
		return time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00") + ":" + time.Milliseconds.ToString("000");
	}
}
