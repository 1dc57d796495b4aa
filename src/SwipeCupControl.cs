using UnityEngine;

/// <summary>
/// Page index of a paged screen (the cups, the store's packs): a swipe that starts on this object's
/// collider turns one page, one page per child, unless a pop-up blocks swiping; the store's own
/// pages still turn while the store is open.
/// </summary>
public class SwipeCupControl : MonoBehaviour
{
	public static bool BlockSwipe;

	public int currentValue;
	public float minDrag = 50f;
	float startX;
	bool dragging;

	void Update()
	{
		Mouse.TouchInfo t = Mouse.GetTouch;
		if (BlockSwipe && this != BuyPopUpManager.BPM.packsSwipe) {
			dragging = false;
		} else if (t.state == TouchPhase.Began) {
			dragging = Mouse.hasCollidedFirst(collider);
			startX = Input.mousePosition.x;
		} else if (dragging && (t.state == TouchPhase.Ended || t.state == TouchPhase.Canceled)) {
			dragging = false;
			float dx = Input.mousePosition.x - startX;
			if (Mathf.Abs(dx) > minDrag)
				currentValue = Mathf.Clamp(currentValue - (int)Mathf.Sign(dx), 0, transform.childCount - 1);
		}
	}
}
