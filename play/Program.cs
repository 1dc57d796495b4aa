using System;
using UnityEngine;

namespace Play
{
	/// <summary>
	/// play [--prefs FILE] [--server URL] [--seed N] [--scene NAME]: runs the game from scene 0 (or the named scene)
	/// and reads typed commands from standard input, one a line.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = "game.prefs", scene = null;
			int seed = 1;
			for (int i = 0; i + 1 < args.Length; i += 2)
				switch (args[i])
				{
					case "--prefs": prefs = args[i + 1]; break;
					case "--server": Environment.SetEnvironmentVariable("GAME_SERVER", args[i + 1]); break;
					case "--seed": seed = int.Parse(args[i + 1]); break;
					case "--scene": scene = args[i + 1]; break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			var session = new Session(prefs, seed);
			session.Start(scene);
			string line;
			while (!session.Ended && (line = Console.ReadLine()) != null)
			{
				Console.Out.WriteLine("> " + line);
				session.Do(line);
			}
			PlayerPrefs.Save();
			return 0;
		}
	}
}
