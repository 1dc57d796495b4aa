/*
 * Two-second damaging oil effect with maxVel 0.8, left unparented; for GM.mainCar it raises effect
 * index 4 on start and lowers it when destroyed.
 */
using UnityEngine;

public class OilActive : PowerUpActive 
{
	Car c;

	public override void InitPowerUp(Car car)
	{
		c = car;
		descriptor = new EffectDescriptor();
		descriptor.time = 2F;
		descriptor.damage = true;
		descriptor.maxVel = 0.8F;
		descriptor.removable = true;
		descriptor.remover = false;

		if(car == GM.mainCar && !car.finishedRace)
		{
			if(GM.ActivatePowerUpEffect != null)
				GM.ActivatePowerUpEffect(4);
		}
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
				GM.DeactivatePowerUpEffect(4);
		}
	}
}
