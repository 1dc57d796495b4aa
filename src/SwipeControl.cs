using UnityEngine;

public class SwipeControl : MonoBehaviour
{
	public int currentValue;

	void Update()
	{
		// pending: set currentValue to the centred item after a swipe
	}
}
