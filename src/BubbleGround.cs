/*
 * Waits on the ground as a trigger; when activated it spawns the bubble effect, plays its sound,
 * hides itself and is destroyed 0.2 s later.
 */
using System.Collections;
using UnityEngine;

public class BubbleGround : PowerUpGround
{
    public GameObject activate;
    public AudioClip launch;

    private IEnumerator Start()
    {
        collider.enabled = false;

        yield return new WaitForSeconds(0.25f);

        collider.enabled = true;
    }

    void OnTriggerEnter(Collider coll)
    {
        // Any collider on layer 19 removes the item, colliders on layer 8 only switch its trigger
        // off, and all others are ignored.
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
        // The renderer is hidden at once, while the object and its audio source stay for 0.2 s.
        renderer.enabled = false;

        collider.enabled = false;

        BubbleActive b = g.GetComponent<BubbleActive>();
        b.InitPowerUp(car);

        audio.Play();

        return b;
    }
}
