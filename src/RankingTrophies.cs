using UnityEngine;

public class RankingTrophies : MonoBehaviour
{
	static RankingTrophies instance;

	public void Setup()
	{
		instance = this;
	}

	public void Hide()
	{
		// pending: hide the trophy ranking
	}

	public static void Show()
	{
		// pending: fetch and show the trophy ranking (like UITrophies)
	}
}
