using System;

public static class Web
{
	public static Action<string> GetRankingSuccess, GetRankingFail;
	public static Action<string> GetRewardsSuccess, GetRewardsFail;
	public static Action<string> SendScoreSuccess, SendScoreFail;
	public static Action<string> GetNamesSuccess, GetNamesFail;
	public static Action<string> GetTrophiesSuccess, GetTrophiesFail;
	public static Action<string> RankingTrophiesSuccess, RankingTrophiesFail;

	public static void GetRanking(int week, int serie = 0, int from = 0, int count = 0)
	{
		// pending: request the ranking (int.MinValue = current week) and answer through GetRanking*
	}

	public static void GetMyRewards()
	{
		// pending: request the player's rewards and answer through GetRewards*
	}

	public static void SendScore(int serieNumber, float time)
	{
		// pending: post the series time and answer through SendScore*
	}

	public static void GetToonNames()
	{
		// pending: request the name parts from the server; until then the local list answers
		Invoker.InvokeDelayed(() => { if (GetNamesFail != null) GetNamesFail("no server"); }, 0);
	}

	public static void GetMyTrophies()
	{
		// pending: request the player's trophies and answer through GetTrophies*
	}

	public static void RankingTrophies()
	{
		// pending: request the trophy ranking and answer through RankingTrophies*
	}
}
