// Stands in for the Google Play OBB downloader: finds main.*.obb in GAME_OBB_DIR or the program folder; cannot fetch.
using System;
using System.IO;

public class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_OBB_DIR");
		return string.IsNullOrEmpty(dir) ? AppContext.BaseDirectory : dir;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (!Directory.Exists(expansionFilePath))
			return null;
		string[] f = Directory.GetFiles(expansionFilePath, "main.*.obb");
		return f.Length > 0 ? Path.GetFullPath(f[0]) : null;
	}

	public static void FetchOBB()
	{
		Console.Out.WriteLine("[obb] fetch requested");
	}
}
