using UnityEngine;
using System.Collections.Generic;

public class UIFinishTournament : MonoBehaviour
{
	public class Reward
	{
		public string id;
		public int serie;
		public int position;
	}

	public void Show(List<Reward> rewards)
	{
		// pending: show the end-of-week rewards
	}
}
