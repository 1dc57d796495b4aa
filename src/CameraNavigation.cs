using UnityEngine;

/// <summary>
/// The 3D menu camera's module: SlideVehicle takes swipes only at the customize point.
/// </summary>
public class CameraNavigation : MonoBehaviour
{
	public enum Module { Custom }

	public Module CameraPoint;
}
