// Stands in for the Etcetera plug-in on a device without a web view: prints and records the URL.
using System;
using System.Collections.Generic;

public class EtceteraAndroid
{
	public static readonly List<string> Shown = new List<string>();

	public static void showWebView(string url)
	{
		Console.Out.WriteLine("[web view] " + url);
		Shown.Add(url);
	}
}
