/*
 * Fills the name, value and position labels of one ranking row.
 */
using UnityEngine;

public class UIRankingItem : MonoBehaviour {
	[SerializeField] UILabel txUserName;
	[SerializeField] UILabel txUserTime;
	[SerializeField] UILabel txUserPosition;

	public void UserPropieties(string name, float time, string position, bool convertTime = true){
		txUserName.text = name;
		// With convertTime the value is seconds formatted by CupFrame.TimeFormat; without it the
		// value is a count with at least two digits, so 7 becomes "x07".
		txUserTime.text = convertTime ? CupFrame.TimeFormat(System.TimeSpan.FromSeconds(time)) : "x" + time.ToString("00");
		txUserPosition.text = position;
	}
}
