// Stands in for the GameAnalytics SDK: takes design events and sends nothing.
public class GA
{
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
	}

	public void NewEvent(string eventName, float eventValue)
	{
	}
}
