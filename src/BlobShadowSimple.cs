/*
 * Lays a shadow on the ground under a car. The component starts disabled and runs only while its
 * renderer is visible.
 */
using UnityEngine;

public class BlobShadowSimple : MonoBehaviour {
    static Vector3 up = new Vector3(0f, 0.2f, 0f);

    public Transform car;

    void Start() {
        enabled = false;
    }

    void LateUpdate() {
        RaycastHit hit;
        // Starting the ray 0.2 above the car keeps it clear of the ground. The shadow sits 0.05
        // off the surface, and no hit within 512 units hides it.
        if (Physics.Raycast(car.position + up, V3.down, out hit, 512f)) {
            transform.position = hit.point + hit.normal * 0.05f;
            Quaternion quat = Quaternion.FromToRotation(V3.right, hit.normal);
            quat.SetLookRotation(car.forward, V3.down);
            transform.rotation = quat * Quaternion.Euler(-90f, 0f, 180f);
            if(!renderer.enabled)
                renderer.enabled = true;
        } else if (renderer.enabled)
            renderer.enabled = false;
    }

    void OnBecameInvisible() {
        enabled = false;
    }

    void OnBecameVisible() {
        enabled = true;
    }
}
