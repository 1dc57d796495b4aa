using UnityEngine;

public class InterfaceController : MonoBehaviour
{
	public GameObject stats;

	/// <summary>
	/// The stats panel gives way while a part is customized.
	/// </summary>
	public void CustomizeStats(bool show)
	{
		stats.SetActive(show);
	}
}
