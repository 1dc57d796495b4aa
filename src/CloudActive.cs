/*
 * Five-second cloud effect parented 0.75 above the car and turned 180 degrees, with maxVel 0.9 and
 * damage set; GM.mainCar gets effect index 1 raised on start and lowered on destruction.
 */
using UnityEngine;

public class CloudActive : PowerUpActive 
{
	Car c;

	public override void InitPowerUp(Car car)
	{
		c = car;
		descriptor = new EffectDescriptor();
		descriptor.time = 5F;
		descriptor.maxVel = 0.9F;
		descriptor.damage = true;
		descriptor.removable = true;
		descriptor.remover = false;

		// Any other car, or the main car once it has finished, gets drift 0.4 instead and no
		// screen effect.
		if(car == GM.mainCar && !car.finishedRace)
		{
			if(GM.ActivatePowerUpEffect != null)
				GM.ActivatePowerUpEffect(1);
		}
		else
			descriptor.drift = 0.4F;

		transform.parent = car.transform;
		transform.localEulerAngles = new Vector3(0, 180F, 0);
		transform.localPosition = V3.up*0.75F;
	}

	public override void DestroyEffect()
	{
		if(EndEffect != null)
			EndEffect();
		
		StopAllCoroutines();
		Destroy(gameObject);


		if(c == GM.mainCar)
		{
			if(GM.DeactivatePowerUpEffect != null)
				GM.DeactivatePowerUpEffect(1);
		}
	}

	void CompleteDestroyAnimation()
	{

	}
}
