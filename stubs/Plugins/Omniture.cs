// Stands in for the Omniture (SiteCatalyst) bridge: records the data in Sent instead of sending it.
using System.Collections.Generic;

public class Omniture
{
	public static readonly List<string> Sent = new List<string>();

	public static void SendData(string data)
	{
		Sent.Add(data);
	}
}

public class OmnitureiOS
{
	public static readonly List<string> Sent = new List<string>();

	public static void SendData(string data)
	{
		Sent.Add(data);
	}
}
