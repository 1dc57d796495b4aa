/*
 * Holds its car's transform and, on release, spawns the water prefab one unit ahead of the car
 * without rotation.
 */
using UnityEngine;

public class WaterPUUser : PowerUpUser {
    public GameObject release;

    private Transform p;

    protected override void Attach(Transform parent, Vector3 offset)
    {
        // The parent is only stored and is not used for parenting.
        p = parent;
        releaseDirection = 1;
    }

    public override void Release()
    {
        Instantiate(release, p.position + p.forward, Quaternion.identity);
        Destroy(gameObject);
    }
}
