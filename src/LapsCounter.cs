/*
 * Writes the lap total once as "/N", clamped to 0–100, so 3 laps show "/3".
 */
using UnityEngine;
using UnityEngine.UI;

public class LapsCounter : MonoBehaviour
{
	[SerializeField]
	private Text text;

	private void Start()
	{
		int lap = Mathf.Clamp(GM.laps, 0, 100);
		System.Text.StringBuilder txt = new System.Text.StringBuilder();
		txt.Append("/");
		txt.Append(lap);
		text.text = txt.ToString();
	}
}
