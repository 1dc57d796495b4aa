/*
 * Picks a random index into GM.powerUps at Start and destroys itself when a layer-8 object enters
 * its trigger.
 */
using UnityEngine;

public class PowerUpIten : MonoBehaviour 
{
	[HideInInspector]
	public int power;

	void Start()
	{
		power = Random.Range(0,GM.powerUps.Length);
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == 8)
		{
			Destroy (gameObject);
		}
	}
}
