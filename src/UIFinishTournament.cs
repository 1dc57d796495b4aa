using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NGUI end-of-week rewards pop-up (twin of CupFinish): one row a reward, with the cup's name, the
/// trophy won and the place.
/// </summary>
[RequireComponent( typeof(UIPopUp) )]
public class UIFinishTournament : MonoBehaviour
{
	public class Reward
	{
		public string id;
		public int serie;
		public int position;
	}

	[SerializeField] UIGrid grdRewards;

	/// <summary>
	/// Rewards fill the rows in order; rows left over are hidden.
	/// </summary>
	public void Show(List<Reward> rewards)
	{
		for (int i = 0; i < grdRewards.transform.childCount; i++)
		{
			Transform row = grdRewards.GetChild(i);
			NGUITools.SetActive(row.gameObject, i < rewards.Count);
			if (i < rewards.Count)
				row.GetComponent<UIRankingItem>().UserPropieties(CupName(rewards[i].id), 1, rewards[i].position.ToString(), false);
		}
		GetComponent<UIPopUp>().Show();
	}

	static string CupName(string id)
	{
		foreach (CupsManager.CupData cup in UIManager.uiManager.tournamentManager.Cup)
			if (cup.id == id)
				return cup.name;
		return id;
	}
}
