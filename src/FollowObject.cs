/*
 * Keeps this object 5 units ahead of the target along the target's forward direction, at this
 * object's own unchanged height.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour {
    public Transform target;
	
	// Update is called once per frame
	void LateUpdate () {
        Vector3 initPos = transform.position;
        transform.position = target.position + target.forward * 5f;
        Vector3 v = transform.position;
        v.y = initPos.y;
        transform.position = v;
	}
}
