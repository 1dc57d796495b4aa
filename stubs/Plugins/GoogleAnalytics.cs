// Stands in for the Google Analytics plug-in: records logged screens in Sent instead of sending them.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;
	public static readonly List<string> Sent = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title)
	{
		Sent.Add(title);
	}
}
