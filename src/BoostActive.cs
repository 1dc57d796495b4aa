/*
 * Boost power-up whose setup only fills a two-second turbo descriptor, flagged both removable and
 * remover.
 */
using UnityEngine;

public class BoostActive : PowerUpActive 
{
	public override void InitPowerUp(Car car)
	{
		descriptor = new EffectDescriptor();
		descriptor.time = 2F;
		descriptor.turbo = true;
		descriptor.removable = true;
		descriptor.remover = true;
	}

	public override void DestroyEffect()
	{
		if(EndEffect != null)
			EndEffect();


		StopAllCoroutines();
		Destroy(gameObject);
	}
}
