using UnityEngine;
using SimpleJSON;

/// <summary>
/// Trophy pop-up of the 3D cups page (twin of UITrophies): the player's trophies per series, then
/// the trophy ranking of all players.
/// </summary>
public class RankingTrophies : MonoBehaviour
{
	static RankingTrophies instance;

	public TextMesh[] seriesTrophies;
	public Transform ranking;
	public BasicButton btnClose;
	int tries;

	public void Setup()
	{
		instance = this;
		btnClose.onClick += Hide;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public static void Show()
	{
		Web.GetTrophiesSuccess += instance.GetMyTrophiesSuccess;
		Web.GetTrophiesFail += instance.GetMyTrophiesFail;
		Web.GetMyTrophies();
		IM.Loader(true);
	}

	/// <summary>
	/// Series 1 to 7 fill seriesTrophies in order; the ranking is asked for once they are in.
	/// </summary>
	void GetMyTrophiesSuccess(string success)
	{
		Web.GetTrophiesSuccess = null;
		Web.GetTrophiesFail = null;
		tries = 0;
		IM.Loader(false);
		JSONNode N = JSON.Parse(success);
		for (int t = 0; N["trophies"][t] != null; t++) {
			int serie = N["trophies"][t]["Serie"].AsInt;
			if (serie >= 1 && serie <= seriesTrophies.Length)
				seriesTrophies[serie - 1].text = "x" + N["trophies"][t]["number"].AsInt;
		}
		Web.RankingTrophiesSuccess += RankingTrophiesSuccess;
		Web.RankingTrophiesFail += RankingTrophiesFail;
		Web.RankingTrophies();
		gameObject.SetActive(true);
	}

	void GetMyTrophiesFail(string error)
	{
		if (tries < 4) {
			Web.GetMyTrophies();
			tries++;
		} else {
			Web.GetTrophiesSuccess = null;
			Web.GetTrophiesFail = null;
			IM.Loader(false);
		}
	}

	void RankingTrophiesSuccess(string success)
	{
		Web.RankingTrophiesSuccess = null;
		Web.RankingTrophiesFail = null;
		tries = 0;
		JSONNode N = JSON.Parse(success);
		for (int f = 0; f < ranking.childCount && N["ranking"][f] != null; f++)
			ranking.GetChild(f).GetComponent<UIRankingItem>().UserPropieties(N["ranking"][f]["username"], N["ranking"][f]["trophies"].AsFloat, (f + 1).ToString(), false);
	}

	void RankingTrophiesFail(string error)
	{
		if (tries < 4) {
			Web.RankingTrophies();
			tries++;
		} else {
			Web.RankingTrophiesSuccess = null;
			Web.RankingTrophiesFail = null;
		}
	}
}
