using UnityEngine;

public class SwipeCupControl : MonoBehaviour
{
	public static bool BlockSwipe;

	public int currentValue;

	void Update()
	{
		// pending: change page on a swipe unless BlockSwipe
	}
}
