using UnityEngine;

public class Cam : MonoBehaviour
{
	public enum Zoom { close, far, normal }

	public Vector3 startPos;
	public Quaternion lookStart;

	public void Shake(float amount, float time)
	{
		// pending: shake the camera by amount for time seconds
	}

	void LateUpdate()
	{
		// pending: follow the player's car, zooming on GM.FarCamZoom
	}
}
