/*
 * A ground power-up whose collider turns on after 0.25 seconds. A layer-19 object destroys it, and
 * layer-8 contact turns its collider off. Activate hides it, starts WaterActive on the car, plays
 * its sound and destroys it after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class WaterGround : PowerUpGround 
{
	public GameObject activate;

	IEnumerator Start()
	{
		collider.enabled = false;
		yield return new WaitForSeconds(0.25f);
		this.collider.enabled = true;
	}

	void OnTriggerEnter(Collider coll)
	{
		if(coll.gameObject.layer == 19)
		{
			Destroy (gameObject);
		}
		if(coll.gameObject.layer != 8)
		{
			return;
		}
		this.collider.enabled = false;
	}

	public override PowerUpActive Activate (Car car)
	{
		GameObject goActive = Instantiate(activate,transform.position,transform.rotation) as GameObject;
		Destroy(gameObject,0.2f);
		renderer.enabled = false;
		collider.enabled = false;
		WaterActive pu = goActive.GetComponent<WaterActive>();
		pu.InitPowerUp(car);
		this.audio.Play();
		return pu;
	}

}
