/*
 * Shows the main car's lap number at each new lap, turning the text object off and on before
 * writing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LapCounter : MonoBehaviour
{
	[SerializeField]
	private Text text;

	private void Start()
	{
		GM.mainCar.newLap += OnNewLap;
	}

	private void OnNewLap(int lap)
	{
		text.gameObject.SetActive(false);
		text.text = string.Empty;
		text.gameObject.SetActive(true);
		text.text = lap.ToString();
		text.SetAllDirty();
	}
}
