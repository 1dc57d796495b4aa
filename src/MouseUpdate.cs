/*
 * Lock makes Locked true for 0.5 s of unscaled time, during which Mouse reports no press.
 */
using UnityEngine;

public class MouseUpdate : MonoBehaviour
{
	static float lockedUntil = -1f;

	public static bool Locked {
		get { return Time.unscaledTime < lockedUntil; }
	}

	public static void Lock()
	{
		lockedUntil = Time.unscaledTime + 0.5f;
	}
}
