/*
 * Fills this UILabel from the Arabic localization entry, using its named font when one is found;
 * with no entry, the label keeps its existing text.
 */
using UnityEngine;

public class ArabicLanguage : MonoBehaviour
{
	private LocationText lt;

	private UILabel text;

	private void Start()
	{
		text = GetComponent<UILabel>();
		lt = LocalizationManager.GetText("ar");
		if (lt == null)
		{
			text.text = text.text;
			return;
		}
		if (!string.IsNullOrEmpty(lt.font))
		{
			Font font = FontStore.GetFont(lt.font);
			if (font != null)
			{
				text.trueTypeFont = font;
			}
		}
		text.text = StringHelper.StringBreaker(lt.text, 0, true);
	}
}
