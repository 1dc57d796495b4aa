using UnityEngine;
using System;

public class IntrasonicsManager : MonoBehaviour
{
	public enum DecodeEvent { AdventureTime, Ben10, Gumball, RegularShow, SpecialTournament }

	public static event Action<DecodeEvent> decode;

	public static void Hear(DecodeEvent e)
	{
		if (decode != null)
			decode(e);
	}
}
