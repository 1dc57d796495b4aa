using UnityEngine;

public class Mouse
{
	public class TouchInfo
	{
		public TouchPhase state;
		public Collider currentColl;
		public float distPosMag;
	}

	public static Mouse Instance = new Mouse();
	public static TouchInfo GetTouch = new TouchInfo();

	public static bool hasCollidedFirst(Collider c)
	{
		// pending: true when the press started on c
		return false;
	}

	public static bool hasCollided(Collider c)
	{
		// pending: true when the pointer is over c now
		return false;
	}

	public void Update()
	{
		// pending: read the pointer each frame into GetTouch (state, collider under it, drag distance)
	}
}
