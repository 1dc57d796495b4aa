/*
 * Single-instance popup that shows each tutorial message at most once. Setup must run first: it
 * stores the instance in the static mngr, hides the panel, hooks the close button, clears the
 * background and deactivates the panel. ShowBadge skips any flag already saved, shows the
 * localized text with its font, fades the background in and saves the flag. Closing fades
 * everything out and runs Die after the hide animation's time, which deactivates the panel.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Each value's name becomes part of its saved key, for example "TutorialStore", so renaming a
	/// value makes its message show again.
	/// </summary>
	public enum Flag
	{
		Store,
		Custom,
		Stats,
		Chars,
		TournamentBuy,
		TournamentRanking
	}
	
	/// <summary>
	/// Set only by Setup; until then ShowBadge returns at once.
	/// </summary>
	private static TutorialManager mngr;
	
	private ShowAndHideAnim anim;
	
	public BasicButton btnClose;
	
	public TextMesh text;
	public Transform arrow;
	public Transform center;
	public Transform bg;
	
	public Transform coinsPos;
	public Transform statsPos;
	public Transform customPos;
	
	private Vector3 galickPos;
	
	public void Setup()
	{
		mngr = this;
		
		anim = mngr.center.GetComponent<ShowAndHideAnim>();
		
		mngr.anim.HideImd();
		// Removed again in OnDestroy so the button keeps no handler for a destroyed manager.
		mngr.btnClose.onClick += Hide;
		
		mngr.bg.renderer.material.color = new Color(0, 0, 0, 0);
		
		mngr.gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		mngr.btnClose.onClick -= Hide;
	}
	
	public static void ShowBadge(Flag flag)
	{
		if(mngr == null || GhostPrefs.GetInt("Tutorial" + flag,0)!=0)
			return;
		
		
		LocationText txt = new LocationText();
		
		mngr.gameObject.SetActive(true);
		// A Die still pending from the last close would hide this badge.
		mngr.CancelInvoke("Die");
		
		switch(flag)
		{
			case Flag.Store:
				txt = LocalizationManager.GetText("Tutorial06"); break;
			case Flag.Custom:
				txt = LocalizationManager.GetText("Tutorial03"); break;
			case Flag.Stats:
				txt = LocalizationManager.GetText("Tutorial04"); break;
			case Flag.Chars:
				txt = LocalizationManager.GetText("Tutorial05"); break;
			case Flag.TournamentBuy:
				txt = LocalizationManager.GetText("Tutorial01"); break;
			case Flag.TournamentRanking:
				txt = LocalizationManager.GetText("Tutorial02"); break;
		}
		
		// The font is replaced only when the text names one that FontStore can find; otherwise the
		// current font stays.
		if(txt != null && !string.IsNullOrEmpty(txt.font))
		{
			Font font = FontStore.GetFont(txt.font);
			if(font != null)
			{
				mngr.text.font = font; mngr.text.renderer.material = font.material;
			}
		}
		
		// The smaller size is set for these languages only and is never set back within this
		// class.
		if(Application.systemLanguage == SystemLanguage.Arabic || Application.systemLanguage == SystemLanguage.Russian || Application.systemLanguage == SystemLanguage.Turkish )
		{
			mngr.text.characterSize = 0.7f;
		}
		
		// Wraps at 35 characters, with the Arabic flag passed to StringHelper, and uses a fixed
		// placeholder when no text was found.
		mngr.text.text = StringHelper.StringBreaker(txt == null ? "No halla texto" : txt.text,35,Application.systemLanguage == SystemLanguage.Arabic);

		mngr.anim.Show();

		iTween.ColorTo(mngr.bg.gameObject,iTween.Hash("a",0.5f,"time",0.5f));
		
		// Saved after showing, so the next call for this flag returns early.
		GhostPrefs.SetInt("Tutorial" + flag,1);
	}
	
	private void Hide()
	{
		if(mngr.IsInvoking("Die"))
			mngr.CancelInvoke("Die");
		
		// Die is delayed by the hide time so the panel stays active until its hide animation ends;
		// cancelling first keeps only one Die pending.
		mngr.Invoke("Die",mngr.anim.hideTime);
		
		iTween.ColorTo(mngr.bg.gameObject,iTween.Hash("a",0,"time",0.5f));
		mngr.anim.Hide();
	}
	
	void Die()
	{
		mngr.gameObject.SetActive(false);
	}
}
