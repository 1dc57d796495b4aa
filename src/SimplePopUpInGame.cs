/*
 * Shows a pop-up reporting whether a diamond purchase succeeded, through one static instance.
 * Setup registers that instance and hides it; Show then activates it, plays the Show animation,
 * sets localized text and icon, and asks Invoker to start the Hide animation four seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimplePopUpInGame : MonoBehaviour
{
	[SerializeField] Image icon;
	[SerializeField] Sprite check;
	[SerializeField] Sprite noDiamonds;
	[SerializeField] Text message;
	[SerializeField] Animator anim;

	/// <summary>
	/// Set only by Setup, so Show throws a null reference if Setup has not run yet.
	/// </summary>
	static SimplePopUpInGame instance;

	public void Setup()
	{
		instance = this;
		gameObject.SetActive(false);
	}

	public static void Show(Message messageType)
	{
		// Active first, since an inactive animator ignores triggers. Clears any Hide trigger still
		// pending from an earlier showing, so it cannot fire right after Show.
		instance.gameObject.SetActive(true);
		instance.anim.ResetTrigger("Hide");
		instance.anim.SetTrigger("Show");

		switch (messageType)
		{
			case Message.DiamondsBought:
				LocationText text = LocalizationManager.GetText("purOK");
				// Falls back to fixed English text when the key has no localized entry.
				instance.message.text = text == null ? "Your purchase was succefully!" : text.text;
				instance.icon.sprite = instance.check;
				break;

			case Message.DiamondsError:
				text = LocalizationManager.GetText("purNo");
				instance.message.text = text == null ? "Sorry, your purchase was failed!" : text.text;
				instance.icon.sprite = instance.noDiamonds;
				break;
		}

		Invoker.InvokeDelayed(instance.StartHide, 4f);
	}

	void StartHide()
	{
		Hide();
	}

	public void Hide()
	{
		anim.SetTrigger("Hide");
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public enum Message
	{
		DiamondsBought,
		DiamondsError
	}
}
