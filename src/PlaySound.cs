/*
 * Plays a clip from Resources/Sounds at the effects volume; a missing clip plays nothing.
 */
using UnityEngine;

public static class PlaySound
{
	public static void Play(string name)
	{
		AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
		if (clip != null)
			AudioSource.PlayClipAtPoint(clip, Vector3.zero, SoundEffectsStatic.Volume);
	}
}
