/*
 * Effects volume kept in PlayerPrefs, default 1; PlaySound reads it.
 */
using UnityEngine;

public static class SoundEffectsStatic
{
	public static float Volume {
		get { return PlayerPrefs.GetFloat("SoundVolume", 1f); }
		set { PlayerPrefs.SetFloat("SoundVolume", value); }
	}
}
