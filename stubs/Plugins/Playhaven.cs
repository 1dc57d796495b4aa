// Stands in for the PlayHaven SDK: takes content requests and shows no content.
public class Playhaven
{
	public static void sendContentRequest(string placement, bool a, bool b)
	{
	}
}
