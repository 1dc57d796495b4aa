/*
 * When a car activates it, picks one of several effect prefabs at random, starts that effect,
 * breaks its own pieces apart and plays a bang.
 */
using UnityEngine;

public class RandomGround : PowerUpGround
{
    [SerializeField]
    private GameObject[] activate;
    [SerializeField]
    private AudioClip bangSound;
    
    public override PowerUpActive Activate(Car car)
    {
        // Random.Range with ints excludes the upper bound, so every index from 0 to Length-1 can
        // be chosen.
        GameObject g = Instantiate(activate[Random.Range(0, activate.Length)], transform.position, transform.rotation) as GameObject;
        Destroy(gameObject, 5f);

        PowerUpActive p = g.GetComponent<PowerUpActive>();
        p.InitPowerUp(car);

        collider.enabled = false;
        rigidbody.isKinematic = true;

        foreach (Transform child in transform)
        {
            // Children without a collider are destroyed rather than scattered.
            if(child.collider == null)
            {
                Destroy(child.gameObject);
                continue;
            }
            child.collider.enabled = true;
            child.rigidbody.isKinematic = false;
            child.rigidbody.AddExplosionForce(200f, transform.position, 10f);
        }

        // The current clip is stopped and replaced by the bang.
        audio.Stop();
        audio.clip = bangSound;
        audio.Play();

        return p;
    }
}
