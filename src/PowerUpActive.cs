/*
 * Base power-up effect: InitPowerUp sets descriptor, StartEffect times it, and DestroyEffect runs
 * the end callback and then destroys the object.
 */
using UnityEngine;
using System.Collections;
using System;

public class PowerUpActive : MonoBehaviour 
{
	public Action EndEffect;
	public EffectDescriptor descriptor;

	public virtual void InitPowerUp(Car car)
	{
		descriptor = new EffectDescriptor();
	}

	public virtual void StartEffect(Action endEffect)
	{
		// The coroutine reads descriptor.time at once, so InitPowerUp must run first; EndEffect is
		// still set before the wait ends.
		StartCoroutine(Countdown());

		EndEffect = endEffect;
	}

	IEnumerator Countdown()
	{
		yield return new WaitForSeconds(descriptor.time);

		DestroyEffect();
	}

	public virtual void DestroyEffect()
	{
		if(EndEffect != null)
			EndEffect();


		StopAllCoroutines();
		Destroy(gameObject);
	}

	public virtual void DestroyEffectIm()
	{
		if(EndEffect != null)
			EndEffect();
		
		
		StopAllCoroutines();
		Destroy(gameObject);
	}
}
