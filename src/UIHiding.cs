using UnityEngine;

/// <summary>
/// NGUI twin of HidePopUp: a notice with the localized text of an id that hides itself 3 s after the
/// latest Show. It sits on an object that stays active and opens its pop-up.
/// </summary>
public class UIHiding : MonoBehaviour
{
	public enum Type { FinishTournament }

	static UIHiding instance;
	[SerializeField] UIPopUp popUp;
	[SerializeField] UILabel tx;

	void Awake()
	{
		instance = this;
	}

	public static void Show(string textId, Type type)
	{
		// Calls made while no notice is in the scene are ignored.
		if (instance == null)
			return;
		LocationText lt = LocalizationManager.GetText(textId);
		if (lt != null && !string.IsNullOrEmpty(lt.font))
		{
			Font f = FontStore.GetFont(lt.font);
			if (f != null)
				instance.tx.trueTypeFont = f;
		}
		instance.tx.text = lt == null ? textId : StringHelper.StringBreaker(lt.text, 35, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
		instance.popUp.Show(3);
	}
}
