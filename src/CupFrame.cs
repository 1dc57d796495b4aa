using UnityEngine;
using System;

public class CupFrame : MonoBehaviour
{
	public CupsManager.CupData Data;

	public void Setup()
	{
		// pending: show Data on the card and fill CupsManager.InfoTrack when picked (like UITournament)
	}

	public void ResetTournament()
	{
		// pending: new week: clear series time, play price and unlock keys (like UITournament)
	}

	public void UpdateRankingSuccess(string success)
	{
		// pending: fill the current week's ranking from the reply
	}

	public void UpdatePreviousWeekSuccess(string success)
	{
		// pending: fill the previous week's ranking from the reply
	}

	public static string TimeFormat(TimeSpan time)
	{
		return time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00") + ":" + time.Milliseconds.ToString("000");
	}
}
