using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// End-of-week rewards pop-up of the 3D cups page (twin of UIFinishTournament): the place won in
/// each cup last week.
/// </summary>
public class CupFinish : MonoBehaviour
{
	public class Reward
	{
		public string id;
		public int serie;
		public int position;
	}

	static CupFinish inst;

	public TextMesh txRewards;
	public BasicButton btnClose;

	void Awake()
	{
		inst = this;
		btnClose.onClick += () => gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	public static void Show(List<Reward> rewards)
	{
		List<string> lines = new List<string>();
		foreach (Reward r in rewards) {
			string cup = r.id;
			foreach (CupsManager.CupData c in IM.Manager.cupsManager.Cup)
				if (c.id == r.id) cup = c.name;
			lines.Add(cup + " #" + r.position);
		}
		inst.txRewards.text = string.Join("\n", lines.ToArray());
		inst.gameObject.SetActive(true);
	}
}
