using UnityEngine;

/// <summary>
/// Horizontal carousel: a drag that starts on the area slides the items with the pointer; on
/// release a drag longer than minDrag steps swipeCtrl's current item one toward it.
/// </summary>
public class Swipe : MonoBehaviour
{
	public static bool BlockSwipe;

	public Transform[] objs;
	public SwipeControl swipeCtrl;
	public Collider area;
	public float unitsPerPixel = 0.005f, minDrag = 50f;
	float startX;
	Vector3 startPos;
	bool dragging;

	void Update()
	{
		Mouse.TouchInfo t = Mouse.GetTouch;
		if (BlockSwipe) {
			dragging = false;
		} else if (t.state == TouchPhase.Began && Mouse.hasCollidedFirst(area)) {
			dragging = true;
			startX = Input.mousePosition.x;
			startPos = transform.localPosition;
		} else if (dragging && (t.state == TouchPhase.Moved || t.state == TouchPhase.Stationary)) {
			transform.localPosition = startPos + Vector3.right * (Input.mousePosition.x - startX) * unitsPerPixel;
		} else if (dragging) {
			dragging = false;
			float dx = Input.mousePosition.x - startX;
			if (Mathf.Abs(dx) > minDrag)
				swipeCtrl.currentValue = Mathf.Clamp(swipeCtrl.currentValue - (int)Mathf.Sign(dx), 0, objs.Length - 1);
		}
	}
}
