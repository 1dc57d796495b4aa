/*
 * Bubble power-up parented 0.35 above the car for two seconds, with maxVel 0.2 and damage set; for
 * GM.mainCar it fires effect index 8 on start and its deactivation when destroyed.
 */
using UnityEngine;

public class BubbleActive : PowerUpActive 
{
	Car c;

	public override void InitPowerUp(Car car)
	{
		c = car;
		descriptor = new EffectDescriptor();
		descriptor.time = 2F;
		descriptor.maxVel = 0.2F;
		descriptor.damage = true;
		descriptor.removable = true;
		descriptor.remover = false;

		if(car == GM.mainCar && !car.finishedRace)
		{
			if(GM.ActivatePowerUpEffect != null)
				GM.ActivatePowerUpEffect(8);
		}

		transform.parent = car.transform;
		transform.localPosition = V3.up*0.35F;
	}

	public override void DestroyEffect()
	{
		if(EndEffect != null)
			EndEffect();
		
		StopAllCoroutines();
		Destroy(gameObject);


		// Destroy is deferred to the end of the frame, so this still runs.
		if(c == GM.mainCar)
		{
			if(GM.DeactivatePowerUpEffect != null)
				GM.DeactivatePowerUpEffect(8);
		}
	}
}
