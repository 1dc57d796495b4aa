/*
 * Loads trophy counts and shows them in a pop-up. Show subscribes to Web's trophy events and
 * requests the player's counts. The success handler fills seven series labels, opens the pop-up
 * and then requests the trophy ranking. Each failure handler retries before giving up. The two
 * tabs switch which grid is visible and which background draws on top.
 */
using UnityEngine;
using SimpleJSON;

[RequireComponent( typeof(UIPopUp) )]
public class UITrophies : MonoBehaviour {
	[SerializeField] UIPopUp popUp;
	[SerializeField] UIGrid grdMyTrophies;
	[SerializeField] UIGrid grdRankingTrophies;
	[SerializeField] UI2DSprite bgMyTrophies;
	[SerializeField] UI2DSprite bgRankingTrophies;
	[SerializeField] UILabel numberGumball, numberBen10, numberRegular, numberAdventure, numberRetro, numberClarence, numberSteven;
	[SerializeField] UILabel trophiesTitle;
	LocationText lt;

	int gumballTrophies, benTrophies, regularTrophies, adtTrophies, retroTrophies, clarenceTrophies, stevenTrophies;

	int tries;

	public void Show(){
		// Handlers are added with += and removed by setting the events to null once a request
		// ends, which clears every subscriber of those events.
		Web.GetTrophiesSuccess += GetMyTrophiesSuccess;
		Web.GetTrophiesFail += GetMyTrohiesFail;
		Web.GetMyTrophies();
		UIManager.Loader(true);
	}

	public void OnClickMyTrophies(){
		// The active tab's background gets depth 2, so it draws above the other background at
		// depth 1.
		bgMyTrophies.depth = 2;
		bgRankingTrophies.depth = 1;
		NGUITools.SetActive(grdRankingTrophies.gameObject, false);
		NGUITools.SetActive(grdMyTrophies.gameObject, true);
		lt = LocalizationManager.GetText("MyTrophies");
		trophiesTitle.text = (lt == null) ? "My Trophies" : lt.text;
	}

	public void OnClickRankingTrophies(){
		bgMyTrophies.depth = 1;
		bgRankingTrophies.depth = 2;
		lt = LocalizationManager.GetText("TrophiesRanking");
		trophiesTitle.text = (lt == null) ? "Ranking Trophies" : lt.text;
		NGUITools.SetActive(grdMyTrophies.gameObject, false);
		NGUITools.SetActive(grdRankingTrophies.gameObject, true);
	}

	void GetMyTrophiesSuccess(string success){
		Web.GetTrophiesSuccess = null;
		Web.GetTrophiesFail = null;
		tries = 0;
		UIManager.Loader(false);
		JSONNode N = JSON.Parse(success);
		// Walks "trophies" until an entry is null; "Serie" 1 to 7 chooses the counter and "number"
		// supplies its value, with 6 going to Steven and 7 to Clarence. Other series are ignored,
		// and a series missing from the reply keeps its count from an earlier Show.
		for(int t = 0; N["trophies"][t] != null; t++){
			switch(N["trophies"][t]["Serie"].AsInt){
			case 1: 
				gumballTrophies = N["trophies"][t]["number"].AsInt;
				break;
			case 2: 
				benTrophies = N["trophies"][t]["number"].AsInt;
				break;
			case 3: 
				regularTrophies = N["trophies"][t]["number"].AsInt;
				break;
			case 4: 
				adtTrophies = N["trophies"][t]["number"].AsInt;
				break;
			case 5: 
				retroTrophies = N["trophies"][t]["number"].AsInt;
				break;
			case 6: 
				stevenTrophies = N["trophies"][t]["number"].AsInt;
				break;
			case 7: 
				clarenceTrophies = N["trophies"][t]["number"].AsInt;
				break;
			}
		}
		lt = LocalizationManager.GetText("MyTrophies");
		if(lt != null && !string.IsNullOrEmpty(lt.font)){
			Font f = FontStore.GetFont(lt.font);
			if(f != null){
				trophiesTitle.trueTypeFont = f;
			}
		}
		trophiesTitle.text = (lt == null) ? "My Trophies" : lt.text;
		// Each count is shown as "x" followed by the number, so 3 becomes "x3".
		numberGumball.text = "x" + gumballTrophies;
		numberBen10.text = "x" + benTrophies;
		numberRegular.text = "x" + regularTrophies;
		numberAdventure.text = "x" + adtTrophies;
		numberRetro.text = "x" + retroTrophies;
		numberClarence.text = "x" + clarenceTrophies;
		numberSteven.text = "x" + stevenTrophies;

		// The ranking is requested only after the player's counts succeed, and the pop-up opens
		// without waiting for the ranking.
		Web.RankingTrophiesSuccess += RankingTrophiesSuccess;
		Web.RankingTrophiesFail += RankingTrophiesFail;
		Web.RankingTrophies();

		popUp.Show();
		Debug.Log("My trophies succes " + success);
	}

	void GetMyTrohiesFail(string error){
		// Both requests share tries, which each success resets to 0; a failing request is retried
		// 4 times and abandoned on the fifth failure, which also hides the loader.
		if(tries < 4){
			Web.GetMyTrophies();
			tries++;
		}else{
			Web.GetTrophiesSuccess = null;
			Web.GetTrophiesFail = null;
			UIManager.Loader(false);
		}
		Debug.Log("My trophies fail " + error);
	}

	void RankingTrophiesSuccess(string success){
		Web.RankingTrophiesSuccess = null;
		Web.RankingTrophiesFail = null;
		JSONNode N = JSON.Parse(success);
		tries = 0;
			
		// Entry f fills grid child f with position f + 1, and trophies use the count format, so 12
		// reads "x12".
		for(int f = 0; N["ranking"][f] != null; f++){
			string name = N["ranking"][f]["username"];
			float trophies = N["ranking"][f]["trophies"].AsFloat;
			Transform user = grdRankingTrophies.transform.GetChild(f);
			if(user != null){
				user.GetComponent<UIRankingItem>().UserPropieties(name, trophies, (f + 1).ToString(), false);
			}
		}

		// The ranking tab's background becomes clickable only after the ranking has arrived.
		bgRankingTrophies.collider2D.enabled = true;

		Debug.Log("Ranking trophies succes " + success);
	}

	void RankingTrophiesFail(string error){
		if(tries < 4){
			Web.RankingTrophies();
			tries++;
		}else{
			Web.RankingTrophiesSuccess = null;
			Web.RankingTrophiesFail = null;
		}
		Debug.Log("Ranking trophies fail " + error);
	}
}
