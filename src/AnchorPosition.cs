/*
 * Snaps this object onto the anchor's world position every frame, in LateUpdate.
 */
using UnityEngine;


public class AnchorPosition : MonoBehaviour {
	[SerializeField] Transform anchor;
	
	void LateUpdate () {
		transform.position = anchor.position;
	}
}
