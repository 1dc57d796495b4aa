/*
 * Shows a power-up icon on a HUD button for one screen side. A GM.SetPowerUpIcon event either
 * hides it, or after GM.POWERUP_WAIT reveals the texture for the given index with a scale-in.
 * Button state changes are forwarded to the GM press and release delegates. Release states also
 * call Disappear, which spends the power-up on the main car and scales the icon out.
 */
using UnityEngine;
using System.Collections;

public class PowerUpIcon : MonoBehaviour 
{
	[SerializeField]
	BasicButton button;
	Vector3 oScale;
	public AudioClip gotPU;
	public AudioClip randomDone;

	public bool left = true;

	void Awake()
	{
		button.onClick += Disappear;
		GM.SetPowerUpIcon += SetPowerUpIcon;
		button.onStateChange += delegate(ButtonClickStates state) 
		{
			switch(state)
			{
			case ButtonClickStates.Up:
			case ButtonClickStates.Error:
			case ButtonClickStates.Out:
				if(GM.releaseButtonPowerUp != null)
				{
					GM.releaseButtonPowerUp();
				}
				break;
			case ButtonClickStates.Clicked:
			case ButtonClickStates.Drag:
			case ButtonClickStates.Down:
				if(GM.pressButtonPowerUp != null)
				{
					GM.pressButtonPowerUp();
				}
				break;
			}

			switch(state)
			{
			case ButtonClickStates.Up:
			case ButtonClickStates.Out:
			case ButtonClickStates.Error:
				Disappear();
				break;
			}
		};
	}

	void Start()
	{
		// Keeps the authored scale as the scale-in target before shrinking the icon to zero.
		oScale = transform.localScale;
		renderer.enabled = false;
		renderer.material.mainTexture = null;
		collider.enabled = false;
		transform.localScale = Vector3.zero;
	}

	void OnDestroy()
	{
		GM.SetPowerUpIcon -= SetPowerUpIcon;
	}

	void SetPowerUpIcon (int index)
	{
		if(!gameObject.activeInHierarchy)
			return;

		// Only the icon on the side of the last touch shows the power-up; the other one hides and
		// cancels any pending reveal.
		if(GM.lastTouchSide != left)
		{
			StopAllCoroutines();
			renderer.enabled = false;
			renderer.material.mainTexture = null;
			collider.enabled = false;
			return;
		}

		if(GM.releaseButtonPowerUp != null)
		{
			GM.releaseButtonPowerUp();
		}
		OutAnimationComplete();
		StopAllCoroutines();
		// A negative index only clears the icon, with no reveal or sound.
		if(index < 0)
			return;
		StartCoroutine(Anim(index));
		audio.PlayOneShot (gotPU, SoundEffectsStatic.Volume);
	}

	IEnumerator Anim (int index)
	{
		yield return new WaitForSeconds (GM.POWERUP_WAIT);
		audio.PlayOneShot (randomDone, SoundEffectsStatic.Volume);
		collider.enabled = true;
		renderer.enabled = true;
		renderer.material.mainTexture = GM.powerUpsImages[index];
		transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject,iTween.Hash("scale",oScale,"time",0.2f,"easetype",iTween.EaseType.easeOutBack));
	}

	void Disappear()
	{
		GM.mainCar.UsePowerUp ();
		// iTween calls OutAnimationComplete by name when the scale-out ends.
		iTween.ScaleTo(gameObject,iTween.Hash("scale",Vector3.zero,"time",0.2f,"easetype",iTween.EaseType.easeInBack,"oncomplete","OutAnimationComplete"));
		collider.enabled = false;
	}

	void OutAnimationComplete()
	{
		collider.enabled = false;
		renderer.enabled = false;
		renderer.material.mainTexture = null;
	}
}
