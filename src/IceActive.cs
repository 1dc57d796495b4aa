/*
 * Two-second damaging ice effect parented at the car's origin and tilted 270 degrees about X; for
 * GM.mainCar it raises effect index 2 on start and lowers it when destroyed.
 */
using UnityEngine;

public class IceActive : PowerUpActive 
{
	Car c;

	public override void InitPowerUp(Car car)
	{
		c = car;
		descriptor = new EffectDescriptor();
		descriptor.time = 2F;
		descriptor.drift = 0F;
		descriptor.damage = true;
		descriptor.removable = true;
		descriptor.remover = false;

		if(car == GM.mainCar && !car.finishedRace)
		{
			if(GM.ActivatePowerUpEffect != null)
				GM.ActivatePowerUpEffect(2);
		}

		transform.parent = car.transform;
		transform.localPosition = Vector3.zero;
		// The Euler rotation is set in local space, so the tilt follows the car's heading.
		transform.localRotation = Quaternion.Euler(new Vector3(270,0,0));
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
				GM.DeactivatePowerUpEffect(2);
		}
	}
}
