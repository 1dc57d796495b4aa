/*
 * Plays the last-lap sound when the main car's new lap number equals GM.laps.
 */
using UnityEngine;
using UnityEngine.UI;

public class LastLap : MonoBehaviour
{
	[SerializeField]
	private AudioSource lastLapAudio;

	void Start()
	{
		GM.mainCar.newLap += OnNewLap;
	}
	private void OnNewLap(int lap)
	{
		if (lap == GM.laps)
		{
			lastLapAudio.Play();
		}
	}
}
