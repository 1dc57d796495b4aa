/*
 * Carries a tomato on its car and, on release, spawns the tomato prefab over the ground beneath
 * it, then destroys itself.
 */
using UnityEngine;

public class TomatoPUUser : PowerUpUser
{
    public GameObject release;

    protected override void Attach(Transform parent, Vector3 offset)
    {
        transform.parent = parent;
        // The local position is half the offset plus 0.3 along V3.up.
        transform.localPosition = offset * 0.5f + V3.up * 0.3f;
        releaseDirection = -1;
    }

    public override void Release()
    {
        RaycastHit h;
        Vector3 pos = transform.position;
        Quaternion orientation = transform.rotation;

        // A ray 10 long from 5 above with mask 9; after a hit, the spawn sits 1 + 0.75 above the
        // hit point, aligned to its normal.
        if (Physics.Raycast(transform.position + V3.up * 5f, Vector3.down, out h, 10f, 9))
        {
            pos = h.point + V3.up;
            orientation = Quaternion.FromToRotation(V3.up, h.normal);
        }

        Instantiate(release, pos + V3.up * 0.75f, orientation);
        Destroy(gameObject);
    }
}
