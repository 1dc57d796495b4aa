using UnityEngine;

/// <summary>
/// The pointer of the 3D menus and the race HUD: whether it is pressed, the collider under it, the collider
/// the press began on and how far it moved since. Refreshed once a frame, on first use.
/// </summary>
public class Mouse
{
	public class TouchInfo
	{
		public TouchPhase state = TouchPhase.Canceled;
		public Collider currentColl;
		public float distPosMag;
	}

	public static Mouse Instance = new Mouse();
	static TouchInfo touch = new TouchInfo();
	public static TouchInfo GetTouch { get { Instance.Update(); return touch; } }

	int frame = -1;
	Collider firstColl;
	Vector3 pressPos;

	public static bool hasCollidedFirst(Collider c)
	{
		return GetTouch.state != TouchPhase.Canceled && Instance.firstColl != null && Instance.firstColl == c;
	}

	public static bool hasCollided(Collider c)
	{
		return GetTouch.currentColl != null && touch.currentColl == c;
	}

	public void Update()
	{
		if (frame == Time.frameCount) return;
		frame = Time.frameCount;
		RaycastHit hit;
		Collider under = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider : null;
		if (MouseUpdate.Locked || !(Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))) {
			touch.state = TouchPhase.Canceled;
			touch.currentColl = null;
			firstColl = null;
			return;
		}
		if (Input.GetMouseButtonDown(0)) {
			pressPos = Input.mousePosition;
			firstColl = under;
			touch.state = TouchPhase.Began;
		} else if (Input.GetMouseButtonUp(0)) {
			touch.state = TouchPhase.Ended;
		} else {
			touch.state = (Input.mousePosition - pressPos).magnitude > touch.distPosMag ? TouchPhase.Moved : TouchPhase.Stationary;
		}
		touch.currentColl = under;
		touch.distPosMag = (Input.mousePosition - pressPos).magnitude;
	}
}
