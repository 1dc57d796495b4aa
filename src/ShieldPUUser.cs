/*
 * Stores the owning Car and, once released, instantiates the shield prefab, initialises it for
 * that car and removes the holder.
 */
using UnityEngine;

public class ShieldPUUser : PowerUpUser
{
    public GameObject release;

    private Car p;

    protected override void Attach(Transform parent, Vector3 offset)
    {
        // Overrides Attach without parenting, so the holder keeps its spawn transform.
        p = parent.GetComponent<Car>();
    }

    public override void Release()
    {
        GameObject g = Instantiate(release) as GameObject;
        ShieldActive s = g.GetComponent<ShieldActive>();
        s.InitPowerUp(p);
        Destroy(gameObject);
    }
}
