/*
 * Holds an anchor on its car and, when released, drops the anchor prefab onto the ground below it.
 */
using UnityEngine;

public class AnchorPUUser : PowerUpUser
{
    public GameObject release;

    protected override void Attach(Transform parent, Vector3 offset)
    {
        transform.parent = parent;
        // Sits at half the given offset, raised 0.3 along V3.up.
        transform.localPosition = offset * 0.5f + V3.up * 0.3f;
        releaseDirection = -1;
    }

    public override void Release()
    {
        RaycastHit h;
        Vector3 pos = transform.position;
        Quaternion orientation = transform.rotation;

        // Casts 10 units down from 5 above with mask 9; a hit places the drop at the hit point,
        // tilted to the surface normal, and a miss keeps the current pose.
        if (Physics.Raycast(transform.position + V3.up * 5f, V3.down, out h, 10f, 9))
        {
            pos = h.point;
            orientation = Quaternion.FromToRotation(V3.up, h.normal);
        }

        // The prefab spawns 0.75 above the chosen point, and the holder is then destroyed.
        Instantiate(release, pos + V3.up * 0.75f, orientation);
        Destroy(gameObject);
    }
}
