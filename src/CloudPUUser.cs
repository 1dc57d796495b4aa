/*
 * Rides on the car as a cloud and, when released, places the cloud prefab above the ground under
 * it.
 */
using UnityEngine;

public class CloudPUUser : PowerUpUser
{
    public GameObject release;

    protected override void Attach(Transform parent, Vector3 offset)
    {
        transform.parent = parent;
        // Placed at half the offset plus 0.3 along V3.up.
        transform.localPosition = offset * 0.5f + V3.up * 0.3f;
        releaseDirection = -1;
    }

    public override void Release()
    {
        RaycastHit h;
        Vector3 pos = transform.position;
        Quaternion orientation = transform.rotation;

        // The ray starts 5 above and reaches 10 down with mask 9; a hit adds one V3.up, so with
        // the later 0.75 lift the cloud sits 1.75 above the hit point.
        if (Physics.Raycast(transform.position + Vector3.up * 5f, V3.down, out h, 10f, 9))
        {
            pos = h.point + V3.up;
            orientation = Quaternion.FromToRotation(V3.up, h.normal);
        }

        Instantiate(release, pos + V3.up * 0.75f, orientation);
        Destroy(gameObject);
    }
}
