/*
 * Shows the stored best ranking's time and player name at start, and leaves both texts unchanged
 * when no ranking exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestTimeText : MonoBehaviour {

	[SerializeField] Text text;
	[SerializeField] Text username;
	
	void Start () {
		var best = CupsManager.InfoTrack.BestRanking;
		if(best == null){ return; }
		text.text = Chronometer.GetTimeString(best.time);
		username.text = best.name;
	}
}
