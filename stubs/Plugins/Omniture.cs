// Stands in for the Omniture (SiteCatalyst) bridge: takes the data and sends nothing.
public class Omniture
{
	public static void SendData(string data)
	{
	}
}

public class OmnitureiOS
{
	public static void SendData(string data)
	{
	}
}
