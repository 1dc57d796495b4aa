/*
 * Reads two text resources into arrays: the circuit names, one per non-blank trimmed line, and the
 * tournament descriptions, one per tab-separated line.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Play
{
	/// <summary>Inspector data the scenes share, read from src/Resources: the circuits and the adventure tournaments.</summary>
	public static class Data
	{
		public static string[] Circuits()
		{
			return Resources.Load<TextAsset>("ListLevels").text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
		}

		public static TournamentMode.TournamentDesc[] Tournaments()
		{
			var list = new List<TournamentMode.TournamentDesc>();
			foreach (var line in Resources.Load<TextAsset>("Tournaments").text.Split('\n'))
			{
				var p = line.TrimEnd('\r').Split('\t');
				// Lines starting with # and lines with fewer than six tab fields are skipped. The
				// circuits field is space-separated name:laps entries with optional rain or night
				// flags, so Forest:3:rain gives three laps in rain.
				if (line.StartsWith("#") || p.Length < 6) continue;
				list.Add(new TournamentMode.TournamentDesc {
					name = p[0], id = p[1], starts = int.Parse(p[2]),
					difficultyMin = float.Parse(p[3], CultureInfo.InvariantCulture), difficultyMax = float.Parse(p[4], CultureInfo.InvariantCulture),
					circuits = p[5].Split(' ').Select(c => c.Split(':')).Select(c => new TournamentMode.CircuitDesc {
						name = c[0], laps = int.Parse(c[1]), rain = c.Contains("rain"), night = c.Contains("night"), music = c[0] }).ToArray()
				});
			}
			return list.ToArray();
		}
	}
}
