/*
 * Only when the language is Russian, this caches a UI Text's string in Start and each frame clears
 * the label and writes the cached string back. For any other language it destroys itself in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateTextGUI : MonoBehaviour {

	Text label;
	string text;
	private bool SyncText;

	void Awake()
	{
		SyncText = LocalizationManager.UseLanguage == SystemLanguage.Russian;
	}
	void Start()
	{
		if(SyncText)
		{
			label = GetComponent<Text> ();
			text = label.text;
		}
		else
		{
			Destroy(this);
		}
	}
	void Update () {
		if(!SyncText)
		{
			return;
		}
		label.text = string.Empty;
		label.text = text;
	}



}
