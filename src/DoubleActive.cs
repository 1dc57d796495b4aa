/*
 * Ten-second coin multiplier of 2 parented 0.35 above the car, flagged not removable and
 * registered through car.AddPowerUpEffect; for GM.mainCar it raises effect index 6 and lowers it
 * on destruction.
 */
using UnityEngine;

public class DoubleActive : PowerUpActive 
{
	Car c;

	public override void InitPowerUp(Car car)
	{
		c = car;
		descriptor = new EffectDescriptor();
		descriptor.time = 10F;
		descriptor.coinMultipliter = 2;
		descriptor.removable = false;
		descriptor.remover = false;

		if(car == GM.mainCar && !car.finishedRace && GM.ActivatePowerUpEffect != null)
			GM.ActivatePowerUpEffect(6);

		transform.parent = car.transform;
		transform.localPosition = V3.up*0.35F;


		car.AddPowerUpEffect(this);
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
				GM.DeactivatePowerUpEffect(6);
		}
	}
}
