/*
 * Keeps a label's text and font in step with the current language. It applies the entry for id on
 * Awake and again on every onLoadLanguage event, and it unsubscribes and releases its fonts when
 * destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UITextLocalized : MonoBehaviour
{
	public string id;
	LocationText lt, lt2;
	[SerializeField] UILabel secondaryText;
	UILabel text;
	[SerializeField] int ArabicLength;

	void Awake(){
		text = GetComponent<UILabel>();
		OnLoadLanguage();
		LocalizationManager.onLoadLanguage += OnLoadLanguage;
	}
	
	void OnDestroy(){
		LocalizationManager.onLoadLanguage -= OnLoadLanguage;
		Release();
	}

	public void OnLoadLanguage(){
		// Fonts taken for the previous language are released before new ones are fetched, so every
		// FontStore.GetFont is paired with a ReleaseFont.
		Release();
		lt = LocalizationManager.GetText(id);
		// A missing entry leaves the label's existing text in place.
		if(lt == null){
			text.text = text.text;
			return;
		}
		if(!string.IsNullOrEmpty(lt.font)){
			Font f = FontStore.GetFont(lt.font);
			if(f != null){
				text.trueTypeFont = f;
			}
		}
		text.text = StringHelper.StringBreaker(lt.text, 0, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
		// Exception
		if(LocalizationManager.UseLanguage == SystemLanguage.Arabic){
			if(ArabicLength > 0){
				text.fontSize = ArabicLength;			
			}
			if(secondaryText != null){
				lt2 = LocalizationManager.GetText(id + "-02");
				if(lt2 == null){
					secondaryText.text = secondaryText.text;
					return;
				}
				if(!string.IsNullOrEmpty(lt2.font)){
					Font f = FontStore.GetFont(lt2.font);
					if(f != null){
						secondaryText.trueTypeFont = f;
					}
				}
				secondaryText.text = StringHelper.StringBreaker(lt2.text, 0, LocalizationManager.UseLanguage == SystemLanguage.Arabic);
				NGUITools.SetActive(secondaryText.gameObject, true);
			}
		}
	}

	void Release(){
		if(lt != null && !string.IsNullOrEmpty(lt.font)){
			FontStore.ReleaseFont(lt.font);
		}
		if(lt2 != null && !string.IsNullOrEmpty(lt2.font)){
			FontStore.ReleaseFont(lt2.font);
		}
		lt2 = null;
	}
}
