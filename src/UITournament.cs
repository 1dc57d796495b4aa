/*
 * Drives one tournament card. Setup reads the saved best time and the entry price. Server replies
 * fill the current-week and previous-week ranking grids, and the tab clicks switch between them.
 * The play button charges the price once, copies the tournament into CupsManager.InfoTrack and
 * opens the garage. Every click handler does nothing until UpdateRankingSuccess sets
 * CanPlayTournament.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class UITournament : MonoBehaviour {
	[HideInInspector] public CupsManager.CupData Data;
	[SerializeField] Sprite sprtNormal;
	[SerializeField] Sprite sprtRollOver;
	[SerializeField] UIGrid grdCurrentRanking;
	[SerializeField] UIGrid grdLastRanking;
	[SerializeField] UIButton btnCuttentWeek;
	[SerializeField] UIButton btnLastWeek;
	[SerializeField] UI2DSprite trackSprite;
	[SerializeField] UILabel txTrackTime;
	[SerializeField] UILabel txPriceToPlay;
	TournamentsManager.UserRanking BestUser;
	string userName = string.Empty;
	float userTime;
	string userPosition = string.Empty;
	[HideInInspector] public int serieNumber = -1;
	int weekTrack;

	int priceToPlay;
	int UnlockedTimes;
	[HideInInspector] public bool CanPlayTournament;
	bool paidToPlayCurrent;
	bool lastRankingUpdated;


	public void Setup(){
		if(Data.id == "T4"){
			// T4's first character rotates through PoffPowerGirls, using the CurrentGirl index
			// that ResetTournament advances.
			Data.charracters[0] = CupsManager.PoffPowerGirls[GhostPrefs.GetInt("CurrentGirl", 0)];
		}
		// T0 to T6 map to series 1 to 7; any other id leaves serieNumber at -1.
		switch (Data.id) {
		case "T0": serieNumber = 1; break;
		case "T1": serieNumber = 2; break;
		case "T2": serieNumber = 3; break;
		case "T3": serieNumber = 4; break;
		case "T4": serieNumber = 5; break;
		case "T5": serieNumber = 6; break;
		case "T6": serieNumber = 7; break;
		}
		string key = Data.id + "-SerieTime";
		if(!CryptoPlayerPrefs.HasKey(key)){
			txTrackTime.text = "--:--:--";
		}else{
			txTrackTime.text = TournamentsManager.TimeFormat(TimeSpan.FromSeconds(CryptoPlayerPrefs.GetFloat(key)));
		}
		// A price of 0, or no saved price, means free entry and hides the price label.
		priceToPlay = CryptoPlayerPrefs.GetInt(Data.id + "-PlayPriceDiamond", 0);
		// A missing -Unlocked key reads as 1, so the tournament counts as already paid.
		paidToPlayCurrent = Convert.ToBoolean(CryptoPlayerPrefs.GetInt(Data.id + "-Unlocked", 1));
		if(priceToPlay > 0){
			NGUITools.SetActive(txPriceToPlay.gameObject, !paidToPlayCurrent);
			txPriceToPlay.text = priceToPlay.ToString();
		}else{
			NGUITools.SetActive(txPriceToPlay.gameObject, false);
		}
	}

	/// <summary>
	/// The selected tab gets its collider disabled, the normal sprite and full scale; the other tab
	/// shrinks to 0.75, gets the roll-over sprite and stays clickable.
	/// </summary>
	public void OnClickCurrentTournament(){
		if(!CanPlayTournament) return;
		btnCuttentWeek.collider2D.enabled = false;
		btnLastWeek.collider2D.enabled = true;
		btnCuttentWeek.normalSprite2D = sprtNormal;
		btnLastWeek.normalSprite2D = sprtRollOver;
		LeanTween.scale(btnCuttentWeek.gameObject, Vector3.one, 0.1f).setEase( LeanTweenType.easeSpring );
		LeanTween.scale(btnLastWeek.gameObject, Vector3.one * 0.75f, 0.1f);
		NGUITools.SetActive(grdCurrentRanking.gameObject, true);
		NGUITools.SetActive(grdLastRanking.gameObject, false);
	}

	public void OnClickLastTournament(){
		if(!CanPlayTournament) return;
		if(lastRankingUpdated){
			btnCuttentWeek.collider2D.enabled = true;
			btnLastWeek.collider2D.enabled = false;
			btnCuttentWeek.normalSprite2D = sprtRollOver;
			btnLastWeek.normalSprite2D = sprtNormal;
			LeanTween.scale(btnCuttentWeek.gameObject, Vector3.one * 0.75f, 0.1f).setEase( LeanTweenType.easeSpring );
			LeanTween.scale(btnLastWeek.gameObject, Vector3.one, 0.1f);
			NGUITools.SetActive(grdCurrentRanking.gameObject, false);
			NGUITools.SetActive(grdLastRanking.gameObject, true);
		}else{
			// Until UpdatePreviousWeekSuccess sets lastRankingUpdated, a click only calls the
			// tournament manager's OnLastRankingConsult, and the view stays on the current week.
			UIManager.uiManager.tournamentManager.OnLastRankingConsult();
		}
	}

	public void OnClickPlayTournament(){
		if(!CanPlayTournament) return;
		// The price is taken from Money.GameMoney once; saving -Unlocked as 1 keeps later plays
		// free until ResetTournament deletes that key.
		if(!paidToPlayCurrent && priceToPlay > 0){
			if(Money.GameMoney >= priceToPlay){
				Money.GameMoney -= priceToPlay;
				UIManager.uiManager.ShowEconomy();
				paidToPlayCurrent = true;
				CryptoPlayerPrefs.SetInt(Data.id + "-Unlocked", 1);
				NGUITools.SetActive(txPriceToPlay.gameObject, false);
				GoToThisTournament();
			}else{
				UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.NoMoney);
			}
		}else{
			GoToThisTournament();
		}
	}

	/// <summary>
	/// Expects "trace", the current track as a 1-based index into Data.circuit (trace 2 loads
	/// circuit[1]), and "series", whose first element is walked until an entry is null, reading up
	/// to 50 users from each.
	/// </summary>
	public void UpdateRankingSuccess(string success){
		JSONNode N = JSON.Parse(success);
		int x = 0;
		int i = 0;
		weekTrack = N["trace"].AsInt;
		trackSprite.sprite2D = (Sprite)Resources.Load("Textures/Levels/" + Data.circuit[weekTrack - 1], typeof(Sprite));
		Data.currentTrack = weekTrack;
		NGUITools.SetActive(grdCurrentRanking.gameObject, true);
		// Every series writes into the same grid children, so with more than one series the rows
		// of the last series are the ones left showing.
		for( ; N["series"][0][x] != null; x++){
			// i restarts for each series. Rank 1 becomes BestUser, and each row's data goes into
			// the grid child at the same index.
			for(i = 0; i < 50 ; i++){
				TournamentsManager.UserRanking ur = new TournamentsManager.UserRanking{ 
					id = N["series"][0][x]["users"][i]["userId"], 
					name = N["series"][0][x]["users"][i]["userName"], 
					time = N["series"][0][x]["users"][i]["time"].AsFloat, 
					position = i + 1
				};
				if(i == 0){
					BestUser = ur;
				}
				this.userName = ur.name;
				userTime = ur.time;
				userPosition = ur.position.ToString();
				Transform user = grdCurrentRanking.GetChild(i);
				if(user){
					user.GetComponent<UIRankingItem>().UserPropieties(userName, userTime, userPosition);
				}
			}
		}
		if(IsInvoking("ResetMyGrid")){
			CancelInvoke("ResetMyGrid");
		}
		// Half a second later the grid is toggled off and on; a newer reply cancels the pending
		// toggle, so only one toggle runs.
		Invoke("ResetMyGrid", 0.5f);
		btnLastWeek.collider2D.enabled = false;
		CanPlayTournament = true;
		// OnClickCurrentTournament re-enables the previous-week collider disabled just above and
		// shows the current-week grid.
		OnClickCurrentTournament();
	}

	void ResetMyGrid(){
        NGUITools.SetActive(grdCurrentRanking.gameObject, false);
		NGUITools.SetActive(grdCurrentRanking.gameObject, true);
	}

	public void UpdatePreviousWeekSuccess(string success){
		JSONNode N = JSON.Parse(success);
		int x = 0;
		int i = 0;
		NGUITools.SetActive(grdLastRanking.gameObject, true);
		for( ; N["series"][0][x] != null; x++){
			for(i = 0; i < 50 ; i++){
				TournamentsManager.UserRanking ur = new TournamentsManager.UserRanking{ 
					id = N["series"][0][x]["users"][i]["userId"], 
					name = N["series"][0][x]["users"][i]["userName"], 
					time = N["series"][0][x]["users"][i]["time"].AsFloat, 
					position = i + 1
				};
				this.userName = ur.name;
				userTime = ur.time;
				userPosition = ur.position.ToString();
				Transform user = grdLastRanking.GetChild(i);
				if(user){
					user.GetComponent<UIRankingItem>().UserPropieties(userName, userTime, userPosition);
				}
			}
		}
		// The grid is active only while its rows are filled. Setting lastRankingUpdated before
		// OnClickLastTournament makes that call take the branch that shows the grid again.
		NGUITools.SetActive(grdLastRanking.gameObject, false);
		btnLastWeek.collider2D.enabled = true;
		lastRankingUpdated = true;
		OnClickLastTournament();
	}

	public void ResetTournament(){
		if(CryptoPlayerPrefs.HasKey(Data.id + "-SerieTime")){
			CryptoPlayerPrefs.DeleteKey(Data.id + "-SerieTime");
		}
		if(CryptoPlayerPrefs.HasKey(Data.id + "-PlayPriceDiamond")){
			CryptoPlayerPrefs.DeleteKey(Data.id + "-PlayPriceDiamond");
		}
		if(CryptoPlayerPrefs.HasKey(Data.id + "-Unlocked")){
			CryptoPlayerPrefs.DeleteKey(Data.id + "-Unlocked");
		}
		paidToPlayCurrent = false;
		CanPlayTournament = false;
		lastRankingUpdated = false;
		if(Data.id == "T4"){
			int currentGirl = GhostPrefs.GetInt("CurrentGirl", 0);
			// CurrentGirl cycles 0, 1, 2, 0: from 2 the increment gives 3, which is saved as 0.
			currentGirl++;
			GhostPrefs.SetInt("CurrentGirl", (currentGirl < 3) ? currentGirl : 0);
		}
	}

	void GoToThisTournament(){

		CupsManager.InfoTrack.id = Data.id;
		CupsManager.InfoTrack.tournamentName = Data.name; 
		CupsManager.InfoTrack.SerieNumber = serieNumber;
		// Data.currentTrack is 1-based and comes from "trace" in UpdateRankingSuccess, so track 1
		// uses circuit[0].
		CupsManager.InfoTrack.circuit = Data.circuit[Data.currentTrack - 1]; 
		CupsManager.InfoTrack.order = Data.currentTrack;
		CupsManager.InfoTrack.playerNames = Data.charracters;
		// Tournament races use a range 10% above the base, so a minimum of 0.5 becomes 0.55.
		CupsManager.InfoTrack.difficultyMin = Data.difficultyMin * 1.1f;
		CupsManager.InfoTrack.difficultyMax = Data.difficultyMax * 1.1f;
		CupsManager.InfoTrack.BestRanking = BestUser;
		CupsManager.InfoTrack.laps = 3;
		UIManager.uiManager.GarageTournament();
	}
}
