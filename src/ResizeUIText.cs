/*
 * Sets a Text component's font size to the serialized size for German, Korean, Japanese or
 * Russian, then removes itself, so this runs only once at start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ResizeUIText : MonoBehaviour
{
	private Text text;
	[SerializeField] private int size =20;
	void Start ()
	{
		text = GetComponent<Text>();
		if(LocalizationManager.UseLanguage == SystemLanguage.German || 
		   LocalizationManager.UseLanguage == SystemLanguage.Korean || 
		   LocalizationManager.UseLanguage == SystemLanguage.Japanese || 
		   LocalizationManager.UseLanguage == SystemLanguage.Russian)
		{
			text.fontSize = size;
		}
		Destroy(this);
	}
}
