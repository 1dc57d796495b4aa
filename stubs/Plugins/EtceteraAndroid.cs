// Stands in for the Etcetera plug-in on a device without a web view: prints the URL.
using System;

public class EtceteraAndroid
{
	public static void showWebView(string url)
	{
		Console.Out.WriteLine("[web view] " + url);
	}
}
