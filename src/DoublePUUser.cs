/*
 * Caches the owning Car on attach and, on release, spawns the double effect prefab, starts it for
 * that car and removes itself.
 */
using UnityEngine;

public class DoublePUUser : PowerUpUser
{
    public GameObject release;

    private Car p;

    protected override void Attach(Transform parent, Vector3 offset)
    {
        // The base Attach is not called, so the holder is neither parented nor moved.
        p = parent.GetComponent<Car>();
    }

    public override void Release()
    {
        GameObject g = Instantiate(release) as GameObject;
        DoubleActive d = g.GetComponent<DoubleActive>();
        d.InitPowerUp(p);
        Destroy(gameObject);
    }
}
