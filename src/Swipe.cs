using UnityEngine;

public class Swipe : MonoBehaviour
{
	public static bool BlockSwipe;

	public Transform[] objs;
	public SwipeControl swipeCtrl;

	void Update()
	{
		// pending: slide objs with the pointer unless BlockSwipe
	}
}
