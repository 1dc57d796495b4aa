/*
 * Reassigns a label's text every frame while the static SyncText is on; if SyncText is off at
 * Start, the component destroys itself.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UIUpdateText : MonoBehaviour
{
	UILabel label;
	string text;
	public static bool SyncText = false;
	void Start(){
		if(SyncText){
			label = GetComponent<UILabel>();
			text = label.text;
		}else{
			Destroy(this);
		}
	}

	void Update(){
		if(!SyncText) return;
		// The text read at Start is written back every frame, overwriting any other change to the
		// label.
		label.text = string.Empty;
		label.text = text;
	}
}
