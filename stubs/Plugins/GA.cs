// Stands in for the GameAnalytics SDK: records design events in GA.Sent instead of sending them.
using System.Collections.Generic;
using System.Globalization;

public class GA
{
	public static readonly List<string> Sent = new List<string>();
	public static GA_API API { get; } = new GA_API();
}

public class GA_API
{
	public GA_Design Design { get; } = new GA_Design();
}

public class GA_Design
{
	public void NewEvent(string eventName)
	{
		GA.Sent.Add(eventName);
	}

	public void NewEvent(string eventName, float eventValue)
	{
		GA.Sent.Add(eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
	}
}
