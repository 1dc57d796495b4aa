using UnityEngine;

/// <summary>
/// Applies the magnet effect to the holder car on release.
/// </summary>
public class MagnetPUUser : PowerUpUser
{
    public GameObject release;

    private Car p;

    protected override void Attach(Transform parent, Vector3 offset)
    {
        // The parent must carry a Car component.
        p = parent.GetComponent<Car>();
    }

    public override void Release()
    {
        GameObject g = Instantiate(release) as GameObject;
        MagnetActive m = g.GetComponent<MagnetActive>();
        m.InitPowerUp(p);
        Destroy(gameObject);
    }
}
