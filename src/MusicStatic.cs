/*
 * Music volume kept in PlayerPrefs, read on each get, default 1.
 */
using UnityEngine;

public static class MusicStatic
{
	public static float Volume {
		get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
		set { PlayerPrefs.SetFloat("MusicVolume", value); }
	}
}
