/// <summary>
/// Groups static setters that store an int, string or bool value under a string key.
/// </summary>
public class CloudStorage
{
	public static void SetInt(string key, int value)
    {
    }

    public static void SetString(string key, string value)
    {
    }

    public static void SetBool(string key, bool value)
    {
    }
}
