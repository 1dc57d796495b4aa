/*
 * Brings a dropped cloud item into the scene with a grow animation and, once a car activates it,
 * creates the cloud effect for that car and scatters its own child pieces. The collider is off
 * during the first 0.25 s of Start and off again after Activate.
 */
using System.Collections;
using UnityEngine;

public class CloudGround : PowerUpGround
{
    public GameObject activate;

    private IEnumerator Start()
    {
        Vector3 oScale = transform.localScale;

        // From zero scale, iTween eases back to the saved scale in 0.4 s.
        transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", oScale, "time", 0.4f, "easetype", iTween.EaseType.easeOutQuad));

        collider.enabled = false;

        yield return new WaitForSeconds(0.25f);

        collider.enabled = true;
    }

    public override PowerUpActive Activate(Car car)
    {
        GameObject g = Instantiate(activate, transform.position, transform.rotation) as GameObject;
        // Removal waits 5 s, and until then the parent is kinematic with its collider off.
        Destroy(gameObject, 5f);

        CloudActive c = g.GetComponent<CloudActive>();
        c.InitPowerUp(car);

        collider.enabled = false;
        rigidbody.isKinematic = true;

        // Each direct child gets its collider and physics back, plus an explosion push of 200 from
        // this position with radius 10.
        foreach (Transform child in transform)
        {
            child.collider.enabled = true;
            child.rigidbody.isKinematic = false;
            child.rigidbody.AddExplosionForce(200f, transform.position, 10f);
        }

        return c;
    }
}
