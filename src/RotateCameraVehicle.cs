using UnityEngine;

/// <summary>
/// Orbits the garage camera around the vehicle while the pointer drags; CameraBehaviour enables it.
/// </summary>
public class RotateCameraVehicle : MonoBehaviour
{
	public Transform target;
	public float speed = 0.5f;

	void Update()
	{
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
			transform.RotateAround(target.position, Vector3.up, Input.GetTouch(0).deltaPosition.x * speed);
	}
}
