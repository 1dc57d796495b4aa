using UnityEngine;

public class RotateCameraVehicle : MonoBehaviour
{
	void Update()
	{
		// pending: orbit the camera around the garage vehicle while dragging
	}
}
