// Stands in for the PlayHaven SDK: records content requests in Sent instead of showing content.
using System.Collections.Generic;

public class Playhaven
{
	public static readonly List<string> Sent = new List<string>();

	public static void sendContentRequest(string placement, bool a, bool b)
	{
		Sent.Add(placement);
	}
}
