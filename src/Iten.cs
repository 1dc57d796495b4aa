/*
 * Base for trigger objects: entering the trigger disables the collider and runs the overridable
 * AnimEnd; SetPosition runs AnimStart, and Reposition passes the object to GM.RepositionIten.
 */
using UnityEngine;
using System.Collections;

public class Iten : MonoBehaviour 
{
	void OnTriggerEnter(Collider other)
	{
		collider.enabled = false;
		StartCoroutine(AnimEnd());
	}

	public virtual IEnumerator AnimEnd()
	{
        yield return 0;
	}

	public virtual IEnumerator AnimStart(Vector3 pos)
	{
        yield return 0;
	}

	protected void Reposition()
	{
		if(GM.RepositionIten != null)
			GM.RepositionIten(this);
	}

	public void SetPosition(Vector3 pos)
	{
		StartCoroutine(AnimStart(pos));
	}
}
