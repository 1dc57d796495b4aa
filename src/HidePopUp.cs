/*
 * Shows a message panel that hides itself, with one of five icons. Setup registers the instance
 * statically and hides it at once. The static Show then picks the icon for the type, localizes and
 * wraps the text, shows the panel through ShowAndHideAnim, and schedules Hide for three seconds
 * later.
 */
using UnityEngine;

public class HidePopUp : MonoBehaviour {

    public enum Type { Lose, Spell, Energy, Diamonds, FinishTournament }

    public static HidePopUp HPU;//set to this instance
    public TextMesh tx;
    public Renderer spell;
    public Renderer loseCup;
    [SerializeField]
    private SpriteRenderer batery;
    [SerializeField]
    private SpriteRenderer diamonds;
    [SerializeField]
    private SpriteRenderer cup;

	private ShowAndHideAnim h;
	
	public void Setup ()
	{
		HPU = this;//Set this to static variable
		h = HPU.GetComponent<ShowAndHideAnim>();
		HPU.gameObject.SetActive(true);
		h.HideImd();
	}
	
	public static void Show(string text,Type tp)
	{
        // Calls made before Setup are ignored.
        if (HPU == null)
            return;

        // Exactly one icon renderer is enabled: the one matching tp.
        HPU.spell.enabled = tp == Type.Spell;
        HPU.loseCup.enabled = tp == Type.Lose;
        HPU.batery.enabled = tp == Type.Energy;
        HPU.diamonds.enabled = tp == Type.Diamonds;
        HPU.cup.enabled = tp == Type.FinishTournament;

        if (tp == Type.Diamonds)
        {
            // For Diamonds, text is a value placed between two localized pieces, and the font
            // comes from the first piece. If that piece is missing, the raw text is shown alone.
            LocationText strBefore = new LocationText();
            strBefore = LocalizationManager.GetText("DiamondsRedeemed1");
            
            if(strBefore != null)
                if (!string.IsNullOrEmpty(strBefore.font))
                {
                    Font font = FontStore.GetFont(strBefore.font);
                    if (font != null)
                    {
                        HPU.tx.font = font;
                        HPU.tx.GetComponent<Renderer>().material = font.material;
                    }
                }

            LocationText strAfter = new LocationText();
            strAfter = LocalizationManager.GetText("DiamondsRedeemed2");

            // StringHelper.StringBreaker wraps the text with a limit of 35, and its flag is set
            // when the system language is Arabic.
            HPU.tx.text = StringHelper.StringBreaker(strBefore == null ? text : strBefore.text +" "+ text +" "+ strAfter.text, 35, Application.systemLanguage == SystemLanguage.Arabic );            
        }
        else
        {
            LocationText str = new LocationText();
            // For every other type, text is a localization key, and the key itself is shown when
            // no entry exists.
            str = LocalizationManager.GetText(text);

            if (str != null && !string.IsNullOrEmpty(str.font))
            {
                Font font = FontStore.GetFont(str.font);
                if (font != null)
                {
                    HPU.tx.font = font;
                    HPU.tx.GetComponent<Renderer>().material = font.material;
                }
            }
            HPU.tx.text = StringHelper.StringBreaker(str == null? text:str.text,35, Application.systemLanguage == SystemLanguage.Arabic);            
        }

        if (Application.systemLanguage == SystemLanguage.Arabic ||
            Application.systemLanguage == SystemLanguage.Russian || Application.systemLanguage == SystemLanguage.Turkish)
        {
            // These three languages get smaller characters, while others keep the current size.
            HPU.tx.characterSize = .7f;
        }

		HPU.h.Show();
		
		// Cancelling a pending Hide restarts the 3 s timer, so a new message gets its full display
		// time.
		if(HPU.IsInvoking("Hide"))
			HPU.CancelInvoke("Hide");
		HPU.Invoke("Hide",3);
	}
	
	/// <summary>
	/// Hide this instance.
	/// </summary>
	void Hide()
	{		
		HPU.h.Hide();
	}
}
