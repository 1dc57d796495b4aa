using UnityEngine;

/// <summary>
/// Turns a steering wheel, or a WheelSincronize wheel's drawn steer angle, to follow look.angle.
/// </summary>
public class SyncronizeRotation : MonoBehaviour {
	public TorqueLook look;
	float oRot;
	WheelSincronize ws;

	void Start () {
		oRot = transform.localEulerAngles.z;
		ws = GetComponent<WheelSincronize>();
	}
	
	void Update () {
		if(look.enabled)
		{
			if(ws!=null)
			{
				// The steer angle changes only while the wheel is on the ground.
				if(ws.CorrespondingCollider.isGrounded)
					ws.steerAngle = Mathf.Lerp(ws.steerAngle,look.angle,Time.deltaTime);
			}
			else
			{
				Vector3 v = transform.localEulerAngles;
				// Rotation is an offset from the starting z angle, so the mesh's rest pose is
				// kept.
				v.z = Mathf.LerpAngle(v.z, oRot + look.angle, Time.deltaTime*5);
				transform.localEulerAngles = v;
			}
		}
	}
}
