/*
 * Holds this object 0.01 above the ground straight below the main car, and leaves it in place when
 * no ground is hit.
 */
using UnityEngine;

public class FollowObjectOnGround : MonoBehaviour {
	// Update is called once per frame
	void LateUpdate () {
        if (GM.mainCar == null)
            return;

        RaycastHit hit;
        if (Physics.Raycast(GM.mainCar.transform.position, V3.down, out hit, 512f)) {
            transform.position = hit.point + V3.up * 0.01f;
        }
	}
}
