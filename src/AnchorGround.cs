/*
 * Grows a dropped item into place and, when a car activates it, spawns the anchor effect for that
 * car and bursts its own pieces apart. Start and Activate share the collider: Start keeps it off
 * for the first 0.25 s, and Activate turns it off again.
 */
using System.Collections;
using UnityEngine;

public class AnchorGround : PowerUpGround
{
    public GameObject activate;

    private IEnumerator Start()
    {
        Vector3 oScale = transform.localScale;

        // Scaling starts at zero so that iTween can grow the object back to its saved scale over
        // 0.4 s.
        transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", oScale, "time", 0.4f, "easetype", iTween.EaseType.easeOutQuad));

        collider.enabled = false;

        yield return new WaitForSeconds(0.25f);

        collider.enabled = true;
    }

    public override PowerUpActive Activate(Car car)
    {
        GameObject g = Instantiate(activate, transform.position, transform.rotation) as GameObject;
        // The shell and its scattered children are removed 5 s later and stay in the scene until
        // then.
        Destroy(gameObject, 5f);

        AnchorActive a = g.GetComponent<AnchorActive>();
        a.InitPowerUp(car);

        collider.enabled = false;
        rigidbody.isKinematic = true;

        // Only direct children are visited; each becomes a free physics body pushed out from this
        // object's centre with force 200 within radius 10.
        foreach (Transform c in transform)
        {
            c.collider.enabled = true;
            c.rigidbody.isKinematic = false;
            c.rigidbody.AddExplosionForce(200f, transform.position, 10f);
        }

        return a;
    }
}
