/*
 * Switches a title header between settings, help and credits by setting its icon, localized text
 * and font. It animates the header in and out through a ShowAndHide on the same object.
 */
using UnityEngine;

public class SettingsTitle : MonoBehaviour
{
	private ShowAndHide h;
	[SerializeField] private UI2DSprite iconTitle;
	[SerializeField] private UILabel txTitle;
	[SerializeField] private Sprite sprtSettings;
	[SerializeField] private Sprite sprtHelp;
	[SerializeField] private Sprite sprtCredits;
	
	/// <summary>
	/// Must be called before Show or Hide, which both use the ShowAndHide found here; it also snaps
	/// the title to its hidden pose.
	/// </summary>
	public void Setup()
	{
		h = GetComponent<ShowAndHide>();
		h.HideImd();
	}

	public void Show(GameSettings.Setting s)
	{
		string id = string.Empty;
		switch(s)
		{
		case GameSettings.Setting.GameSettings: iconTitle.sprite2D = sprtSettings; id = "settings"; break;
		case GameSettings.Setting.Helps: iconTitle.sprite2D = sprtHelp; id= "help"; break;
		case GameSettings.Setting.Credits: iconTitle.sprite2D = sprtCredits; id= "setCred"; break;
		}
		LocationText texto = new LocationText();
		texto = LocalizationManager.GetText(id);
		
		if(texto!=null && !string.IsNullOrEmpty(texto.font))
		{
			Font fuente = FontStore.GetFont(texto.font);
			if(fuente != null)
			{
				txTitle.trueTypeFont = fuente;
			}
		}
		// When no localized text is found, the raw key, such as help, is shown instead.
		txTitle.text = texto == null? id : texto.text;
		h.Show();
	}
	
	public void Hide()
	{
		h.Hide();
	}
}
