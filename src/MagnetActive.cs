/*
 * Ten-second magnet for GM.mainCar only: it follows the car, pulls objects named Coin or
 * diamond_FC inside its trigger toward itself, and pulses its children's scale and rim shader
 * value.
 */
using UnityEngine;

public class MagnetActive : PowerUpActive 
{
	Car c;
	Transform tar;

	public override void InitPowerUp(Car car)
	{
		// Any other car gets no magnet, and the object is destroyed at once.
		if(car != GM.mainCar)
		{
			Destroy(gameObject);
			return;
		}

		c = car;
		descriptor = new EffectDescriptor();
		descriptor.time = 10F;
		descriptor.removable = false;
		descriptor.remover = false;

		tar = car.transform;

		c.AddPowerUpEffect(this);
	}

	public override void DestroyEffect()
	{
		if(EndEffect != null)
			EndEffect();
		
		StopAllCoroutines();
		Destroy(gameObject);
	}

	void OnTriggerStay(Collider other)
	{
		if(other.name.Equals("Coin") || other.name.Equals("Coin(Clone)") || other.name.Equals("diamond_FC")
			|| other.name.Equals("diamond_FC(Clone)"))
		{
			Transform otherT = other.transform;

			Vector3 dir = transform.position - otherT.position;

			Vector3 coinPos = otherT.position;

			// A coin 1 unit away moves toward the magnet at (2.25 - 1) * 5 = 6.25 units per
			// second.
			coinPos += dir.normalized * (2.25F - dir.magnitude) * Time.deltaTime * 5F;

			otherT.position = coinPos;
		}
	}

	void Update()
	{
		if(tar != null)
		{
			transform.position = tar.position;
			transform.rotation =  Quaternion.Lerp(transform.rotation, tar.rotation, Time.deltaTime);
		}

		foreach(Transform t in transform)
		{
			// Scale changes at random by between -2 and +0.5 per second and resets to 1 below 0.1;
			// rim power is (1 - scale) * 2, so a scale of 0.5 gives 1.
			if(t.localScale.x < 0.1F)
			{
				t.localScale = Vector3.one;
			}
			
			t.localScale -= V3.one * Time.deltaTime * Random.Range(-0.5F, 2F);

			t.renderer.material.SetFloat("_RimPower", (1F - t.localScale.x)*2F);
		}
	}
}
