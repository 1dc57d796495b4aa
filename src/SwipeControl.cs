using UnityEngine;

/// <summary>
/// Holds the carousel's current item and, while the pointer is up, eases the carousel so that item
/// sits in the centre.
/// </summary>
public class SwipeControl : MonoBehaviour
{
	public int currentValue;
	public Swipe swipe;

	void Update()
	{
		if (Input.GetMouseButton(0)) return;
		Vector3 p = swipe.transform.localPosition;
		p.x = Mathf.Lerp(p.x, -swipe.objs[currentValue].localPosition.x, Mathf.Min(1f, 10f * Time.deltaTime));
		swipe.transform.localPosition = p;
	}
}
