/*
 * Shows one of six fixed messages in a single shared pop-up, each with a localized text, an icon
 * and a font size, and lets UIPopUp hide it after 1.5 seconds. Setup must run once on the scene
 * instance before any call to the static Show, because Show reaches every field through the static
 * reference that Setup stores.
 */
using UnityEngine;

[RequireComponent( typeof(UIPopUp) )]
public class UIMessagePopUp : MonoBehaviour {
	public enum PredefMessage {Congratulations, NoMoney, NoDiamonds, BuySuccefull, NoInternet, BuyFailed}
	static UIMessagePopUp basicMessages;
	[SerializeField] Sprite iconCheck;
	[SerializeField] Sprite iconNoMoney;
	[SerializeField] Sprite iconNoDiamonds;
	[SerializeField] Sprite iconNoInternet;
	[SerializeField] UI2DSprite iconMessage;
	[SerializeField] UILabel textMessage;

	private UIPopUp popUp;

	public void Setup(){
		basicMessages = this;
		popUp = basicMessages.GetComponent<UIPopUp>();
	}

	/// <summary>
	/// Each case looks up a localization key, falls back to a fixed English text if the entry is
	/// missing, picks an icon, and sets a font size that is smaller in Arabic (30, or 35 for a
	/// successful purchase) and 47 otherwise. A value outside the enum skips the switch, so the
	/// pop-up reappears with the text and icon it last had.
	/// </summary>
	public static void Show(PredefMessage message){
		LocationText lt = null;
		switch (message) {
		case PredefMessage.BuySuccefull:
			lt = LocalizationManager.GetText("purOK");
			basicMessages.textMessage.text = (lt == null) ? "Your purchase was succefully!" : StringHelper.StringBreaker(lt.text, 0, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
			basicMessages.SetIcon(basicMessages.iconCheck);
			basicMessages.textMessage.fontSize = LocalizationManager.UseLanguage == SystemLanguage.Arabic ? 35 : 47;
			PlaySound.Play("CREAR-thanks-purchase");
			break;
		case PredefMessage.BuyFailed:
			lt = LocalizationManager.GetText("purNo");
			basicMessages.textMessage.text = (lt == null) ? "Sorry, your purchase was failed!" : StringHelper.StringBreaker(lt.text, 0, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
			basicMessages.SetIcon(basicMessages.iconNoMoney);
			basicMessages.textMessage.fontSize = LocalizationManager.UseLanguage == SystemLanguage.Arabic ? 30 : 47;
			break;
		case PredefMessage.Congratulations:
			lt = LocalizationManager.GetText("purCong");
			basicMessages.textMessage.text = (lt == null) ? "Congratulations for your purchase!" : StringHelper.StringBreaker(lt.text, 0, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
			basicMessages.SetIcon(basicMessages.iconCheck);
			// Congratulations keeps 47 in every language, unlike the other cases.
			basicMessages.textMessage.fontSize = 47;
			PlaySound.Play("CREAR-thanks-purchase");
			break;
		case PredefMessage.NoMoney:
			lt = LocalizationManager.GetText("purNoMoney");
			basicMessages.textMessage.text = (lt == null) ? "No enough money to purchase this!" : StringHelper.StringBreaker(lt.text, 0, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
			basicMessages.SetIcon(basicMessages.iconNoMoney);
			basicMessages.textMessage.fontSize = LocalizationManager.UseLanguage == SystemLanguage.Arabic ? 30 : 47;
			break;
		case PredefMessage.NoDiamonds:
			lt = LocalizationManager.GetText("purNoDiamonds");
			basicMessages.textMessage.text = (lt == null) ? "No enough diamonds to purchase this!" : StringHelper.StringBreaker(lt.text, 0, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
			basicMessages.SetIcon(basicMessages.iconNoDiamonds);
			basicMessages.textMessage.fontSize = LocalizationManager.UseLanguage == SystemLanguage.Arabic ? 30 : 47;
			break;
		case PredefMessage.NoInternet:
			lt = LocalizationManager.GetText("txLostConnection");
			basicMessages.textMessage.text = (lt == null) ? "There's no internet connection!" : StringHelper.StringBreaker(lt.text, 0, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
			basicMessages.SetIcon(basicMessages.iconNoInternet);
			basicMessages.textMessage.fontSize = LocalizationManager.UseLanguage == SystemLanguage.Arabic ? 30 : 47;
			break;
		}
		// The font changes only when the entry names one and FontStore returns it; otherwise the
		// label keeps the font from its previous use.
		if(lt != null && !string.IsNullOrEmpty(lt.font)){
			Font f = FontStore.GetFont(lt.font);
			if(f != null){
				basicMessages.textMessage.trueTypeFont = f;
			}
		}
		// Passing 1.5 makes UIPopUp schedule its own Hide, so callers never close this pop-up.
		basicMessages.popUp.Show(1.5f);
	}

	/// <summary>
	/// Resizes the widget to the sprite texture's full pixel size, so each icon is drawn at its
	/// native size.
	/// </summary>
	void SetIcon(Sprite sprt){
		iconMessage.sprite2D = sprt;
		iconMessage.SetDimensions(sprt.texture.width, sprt.texture.height);
	}
}
