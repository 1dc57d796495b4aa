/*
 * Shows one of five fixed purchase messages on a TextMesh, taken from the language file when it
 * has the key and from the built-in English text otherwise.
 */
using UnityEngine;

public class PopUpBasic : MonoBehaviour
{
	public enum PredefMessage { Congratulations, NoMoney, NoDiamonds, BuySuccefull, BuyFailed }

	public TextMesh text;

	public void Show(PredefMessage message)
	{
		// Congratulations is the starting value, so it needs no case in the switch.
		string key = "purCong", def = "Congratulations for your purchase!";
		switch (message) {
		case PredefMessage.NoMoney: key = "purNoMoney"; def = "No enough money to purchase this!"; break;
		case PredefMessage.NoDiamonds: key = "purNoDiamonds"; def = "No enough diamonds to purchase this!"; break;
		case PredefMessage.BuySuccefull: key = "purOK"; def = "Your purchase was succefully!"; break;
		case PredefMessage.BuyFailed: key = "purNo"; def = "Sorry, your purchase was failed!"; break;
		}
		LocationText lt = LocalizationManager.GetText(key);
		// A line length of 0 wraps nothing, so for Arabic StringBreaker only reverses each line.
		text.text = lt == null ? def : StringHelper.StringBreaker(lt.text, 0, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
		gameObject.SetActive(true);
		// Like its NGUI twin, the message hides itself 1.5 s after the latest Show.
		CancelInvoke("Hide");
		Invoke("Hide", 1.5f);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}
