/*
 * On AnimStart the item waits 1 second 20 units above its target, then falls under Physics.gravity
 * and stops 0.3 above the target. Start and AnimEnd both call Reposition.
 */
using System.Collections;
using UnityEngine;

public class TurboIten : Iten
{
	float yStart;
	float yDest;
	float yCurr;
	float fallTime;

	void Start()
	{
		Reposition();
	}
	
	public override IEnumerator AnimStart (Vector3 pos)
	{
		transform.position = pos+V3.up*20;
		yield return new WaitForSeconds(1);
		yDest = pos.y+0.3f;
		fallTime = 0;
		yCurr = yStart = pos.y+20;
		collider.enabled = true;
	}
	
	public override IEnumerator AnimEnd ()
	{
		yield return 0;
		Reposition();
	}
	void Update()
	{
		// Before AnimStart both values are 0, so nothing moves.
		if(yCurr - yDest > 0)
		{
			yCurr = yStart+ 0.5f * Physics.gravity.y * fallTime * fallTime;
			fallTime += Time.deltaTime;
			Vector3 pos = transform.position;
			if(yCurr - yDest > 0)
			{
				pos.y = yCurr;
			}
			else
			{
				pos.y = yDest;
			}
			transform.position = pos;
		}
	}
}
