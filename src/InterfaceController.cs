using UnityEngine;

public class InterfaceController : MonoBehaviour
{
	public void CustomizeStats(bool show)
	{
		// pending: show or hide the stats panel while customizing
	}
}
