/*
 * Overlay for one effect index: when GM.ActivatePowerUpEffect names that index it plays particles
 * and sound and fades iceBack in to alpha 0.5; deactivation stops the particles, fades iceBack out
 * after one second, then hides it.
 */
using UnityEngine;

public class PowerUpEffecIce : MonoBehaviour 
{
	public int effectIndex;

	public GameObject iceBack;

	void Awake()
	{
		particleSystem.Stop();

		GM.ActivatePowerUpEffect += ActivateEffect;
		GM.DeactivatePowerUpEffect += DeactivateEffect;
		iceBack.SetActive(false);
		Color c = iceBack.renderer.material.color;
		c.a = 0F;
		iceBack.renderer.material.color = c;
	}

	void OnDestroy()
	{
		GM.ActivatePowerUpEffect -= ActivateEffect;
		GM.DeactivatePowerUpEffect -= DeactivateEffect;
	}

	void ActivateEffect(int effect)
	{
		if(effectIndex != effect)
			return;

		particleSystem.Play();
		audio.Play();

		// Stopping running tweens first keeps an unfinished fade-out from hiding iceBack after it
		// is shown again.
		iTween.Stop(iceBack);
		iceBack.SetActive(true);
		Color c = iceBack.renderer.material.color;
		c.a = 0F;
		iceBack.renderer.material.color = c;
		iTween.ColorTo(iceBack, iTween.Hash("a", 0.5F));
	}

	void DeactivateEffect(int effect)
	{
		if(effectIndex != effect)
			return;

		particleSystem.Stop();
		iTween.ColorTo(iceBack, iTween.Hash("a", 0, "delay", 1, "oncomplete", "EndComplete", "oncompletetarget", gameObject));
	}

	void EndComplete()
	{
		iceBack.SetActive(false);
	}
}
