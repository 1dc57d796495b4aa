using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// End-of-week rewards pop-up of the 3D cups page: the place won in each series last week.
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
		foreach (Reward r in rewards)
			lines.Add("Series " + r.serie + ": place " + r.position);
		inst.txRewards.text = string.Join("\n", lines.ToArray());
		inst.gameObject.SetActive(true);
	}
}
