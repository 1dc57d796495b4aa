using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the race roster: the part and character names from the resource list, then the player's
/// bike, the rivals and the tournament the loaded circuit belongs to.
/// </summary>
public static class VehicleManager
{
	public const int COMPETITORS = 5;

	public static void Start(TextAsset resourceList)
	{
		foreach (string line in resourceList.text.Split('\n'))
		{
			string[] p = line.Trim().Split('\t');
			if (p.Length < 2 || line.StartsWith("#"))
				continue;
			string[] names = p[1].Split(' ');
			switch (p[0])
			{
				case "chasis": GM.chasisNames = names; break;
				case "escape": GM.escapeNames = names; break;
				case "wheels": GM.wheelsNames = names; break;
				case "characters": GM.charactersNames = names; break;
			}
		}
	}

	public static void CreateNewTourment()
	{
		string level = Application.loadedLevelName;
		// A cup brings its own circuit, laps, rivals and difficulty; an adventure race keeps the
		// tournament picked in the menu; any other race is a quick race on this circuit alone.
		if (GT.Game == GT.TypeGame.Cups)
		{
			CupsManager.Track t = CupsManager.InfoTrack;
			GM.tournamentProperties = new TournamentMode.TournamentDesc {
				name = t.tournamentName, id = t.id, difficultyMin = t.difficultyMin, difficultyMax = t.difficultyMax,
				circuits = new[] { new TournamentMode.CircuitDesc { name = level, laps = t.laps, night = t.night } } };
		}
		else if (GM.inTournament && TournamentControl.lastTournament != null && TournamentControl.lastTournament.GetCircuit(level) != null)
			GM.tournamentProperties = TournamentControl.lastTournament;
		else
			GM.tournamentProperties = new TournamentMode.TournamentDesc {
				name = "Quick", id = "Quick", circuits = new[] { new TournamentMode.CircuitDesc { name = level, music = level } } };
		// The finish saves the best place under this tournament's name.
		TournamentControl.lastTournament = GM.tournamentProperties;

		string me = RaceCharracterSelection.CharracterName;
		GM.mainPlayerProperties = new VehicleProperties {
			character = me, chasis = UserInfo.MotoChasis, escape = UserInfo.MotoEscape, wheels = UserInfo.MotoWheels,
			speed = 1f + UpgradeStats.speedAdd * (UpgradeStats.statSpeed - 1),
			acceleration = 1f + UpgradeStats.accAdd * (UpgradeStats.statAcc - 1),
			turboTime = 2f + UpgradeStats.turboAdd * (UpgradeStats.statTurbo - 1),
			health = 1f, position = COMPETITORS };

		List<string> names = new List<string>();
		if (GT.Game == GT.TypeGame.Cups && CupsManager.InfoTrack.playerNames != null)
			foreach (string n in CupsManager.InfoTrack.playerNames)
				if (n != "Me")
					names.Add(n);
		List<string> pool = new List<string>(GM.charactersNames);
		pool.Remove(me);
		int wanted = names.Count > 0 ? names.Count : COMPETITORS;
		while (names.Count < wanted)
		{
			string n = pool[Random.Range(0, pool.Count)];
			pool.Remove(n);
			names.Add(n);
		}

		TournamentMode.TournamentDesc tour = GM.tournamentProperties;
		GM.competitorsProterties = new VehicleProperties[names.Count];
		for (int i = 0; i < names.Count; i++)
		{
			GM.competitorsProterties[i] = new VehicleProperties {
				character = names[i],
				chasis = GM.chasisNames[Random.Range(0, GM.chasisNames.Length)],
				escape = GM.escapeNames[Random.Range(0, GM.escapeNames.Length)],
				wheels = GM.wheelsNames[Random.Range(0, GM.wheelsNames.Length)],
				speed = Random.Range(tour.difficultyMin, tour.difficultyMax),
				acceleration = Random.Range(tour.difficultyMin, tour.difficultyMax),
				turboTime = 2f, health = 1f, position = i };
		}
	}
}
