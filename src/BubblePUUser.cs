/*
 * Keeps only its car's transform and, on release, spawns the bubble one unit ahead of the car with
 * no rotation.
 */
using UnityEngine;

public class BubblePUUser : PowerUpUser {
    public GameObject release;

    private Transform p;
    
    protected override void Attach(Transform parent, Vector3 offset)
    {
        // Unlike the base Attach, this neither parents nor moves the holder.
        p = parent;
        releaseDirection = 1;
    }

    public override void Release()
    {
        Instantiate(release, p.position + p.forward, Quaternion.identity);
        Destroy(gameObject);
    }
}
