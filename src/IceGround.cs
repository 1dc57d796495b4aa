using System.Collections;
using UnityEngine;

/// <summary>
/// Same behaviour as the bubble, but it spawns an ice effect.
/// </summary>
public class IceGround : PowerUpGround
{
    public GameObject activate;

    private IEnumerator Start()
    {
        collider.enabled = false;

        yield return new WaitForSeconds(0.25f);

        collider.enabled = true;
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer == 19)
        {
            Destroy(gameObject);
        }
        if (coll.gameObject.layer != 8)
            return;

        collider.enabled = false;
    }

    public override PowerUpActive Activate(Car car)
    {
        GameObject g = Instantiate(activate, transform.position, transform.rotation) as GameObject;
        Destroy(gameObject, 0.2f);
        renderer.enabled = false;

        collider.enabled = false;

        IceActive i = g.GetComponent<IceActive>();
        i.InitPowerUp(car);

        audio.Play();

        return i;
    }
}
