using UnityEngine;
using System;

/// <summary>
/// The wrapper over the audio-code decoder (a device that is not here: its stand-in hears only the
/// codes the host hands it). A heard promotion code unlocks its content, then raises decode.
/// </summary>
public class IntrasonicsManager : MonoBehaviour
{
	public enum DecodeEvent { AdventureTime, Ben10, Gumball, RegularShow, SpecialTournament }

	public static event Action<DecodeEvent> decode;

	// The codes Money.UnlockPacksWithCode knows, in DecodeEvent order.
	static readonly string[] codes = { "158601", "158603", "158602", "158604", "158605" };

	public static void Hear(string code)
	{
		int e = Array.IndexOf(codes, code);
		if (e < 0 || !Money.UnlockPacksWithCode(code))
			return;
		if (decode != null)
			decode((DecodeEvent)e);
	}
}
