using UnityEngine;

/// <summary>
/// The race camera: it keeps its angle and follows the player's car from the race start to the
/// finish, nearer or farther in the zoom zones, and shakes on hits.
/// </summary>
public class Cam : MonoBehaviour
{
	public enum Zoom { close, far, normal }

	public Vector3 startPos;
	public Quaternion lookStart;

	[SerializeField]
	private Vector3 offset = new Vector3(0f, 6f, -6f);
	[SerializeField]
	private float closeZoom = 0.6f;
	[SerializeField]
	private float farZoom = 1.6f;

	private float zoom = 1f;
	private float zoomTarget = 1f;
	private float shakeAmount;
	private float shakeTime;
	private bool follow;

	void Awake()
	{
		GM.FarCamZoom += SetZoom;
		GM.Start += () => follow = true;
		GM.EndRace += () => follow = false;
	}

	void Start()
	{
		// The resting pose behind the car, where the intro fly-by ends.
		startPos = GM.mainCar.transform.position + offset;
		lookStart = Quaternion.LookRotation(-offset);
	}

	void SetZoom(Zoom z)
	{
		zoomTarget = z == Zoom.close ? closeZoom : z == Zoom.far ? farZoom : 1f;
	}

	public void Shake(float amount, float time)
	{
		shakeAmount = amount;
		shakeTime = time;
	}

	void LateUpdate()
	{
		if (!follow)
			return;
		zoom = Mathf.Lerp(zoom, zoomTarget, Time.deltaTime * 2f);
		Vector3 pos = GM.mainCar.transform.position + offset * zoom;
		if (shakeTime > 0f)
		{
			shakeTime -= Time.deltaTime;
			pos += (Vector3)(Random.insideUnitCircle * shakeAmount);
		}
		transform.position = pos;
		transform.rotation = lookStart;
	}
}
