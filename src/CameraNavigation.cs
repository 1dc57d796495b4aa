using UnityEngine;

public class CameraNavigation : MonoBehaviour
{
	public enum Module { Custom }

	public Module CameraPoint;

	void Update()
	{
		// pending: move the menu camera between module points
	}
}
