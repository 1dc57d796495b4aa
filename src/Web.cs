/*
 * Each call builds its path and query, adding the player's id and name where needed, and passes it
 * to Request, which runs Reply on a single runner object; Reply adds the server base and posts
 * when a form is given, otherwise gets.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Client of the game's ranking server, at the address of the GAME_SERVER setting. A request answers on a
/// later frame through its pair of callbacks, as they are when the reply comes: success gets the reply,
/// fail the error. The player is an id made once and saved, shown under the toon user name.
/// </summary>
public static class Web
{
	public static Action<string> GetRankingSuccess, GetRankingFail;
	public static Action<string> GetRewardsSuccess, GetRewardsFail;
	public static Action<string> SendScoreSuccess, SendScoreFail;
	public static Action<string> GetNamesSuccess, GetNamesFail;
	public static Action<string> GetTrophiesSuccess, GetTrophiesFail;
	public static Action<string> RankingTrophiesSuccess, RankingTrophiesFail;

	class Requests : MonoBehaviour { }
	static Requests requests;

	public static void GetRanking(int week, int serie = 0, int from = 0, int count = 0)
	{
		// week int.MinValue leaves the week out; week 3 with the defaults asks
		// "ranking?week=3&serie=0&from=0&count=0".
		Request("ranking?" + (week == int.MinValue ? "" : "week=" + week + "&") + "serie=" + serie + "&from=" + from + "&count=" + count, null,
			s => Answer(GetRankingSuccess, s), e => Answer(GetRankingFail, e));
	}

	public static void GetMyRewards()
	{
		Request("rewards?" + User(), null, s => Answer(GetRewardsSuccess, s), e => Answer(GetRewardsFail, e));
	}

	public static void SendScore(int serieNumber, float time)
	{
		WWWForm form = new WWWForm();
		form.AddField("serie", serieNumber);
		// Round-trip format with invariant culture keeps a dot separator and every digit of the
		// float.
		form.AddField("time", time.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		Request("score?" + User(), form, s => Answer(SendScoreSuccess, s), e => Answer(SendScoreFail, e));
	}

	public static void GetToonNames()
	{
		Request("names", null, s => Answer(GetNamesSuccess, s), e => Answer(GetNamesFail, e));
	}

	public static void GetMyTrophies()
	{
		Request("trophies?" + User(), null, s => Answer(GetTrophiesSuccess, s), e => Answer(GetTrophiesFail, e));
	}

	public static void RankingTrophies()
	{
		Request("trophyranking", null, s => Answer(RankingTrophiesSuccess, s), e => Answer(RankingTrophiesFail, e));
	}

	static string User()
	{
		// The id is made on first need as 32 hex digits and reused afterwards.
		if (!GhostPrefs.HasKey("UserId"))
			GhostPrefs.SetString("UserId", Guid.NewGuid().ToString("N"));
		// Both values are escaped, so an empty or spaced name still gives a valid query.
		return "user=" + Uri.EscapeDataString(GhostPrefs.GetString("UserId")) + "&name=" + Uri.EscapeDataString(UserInfo.userName);
	}

	static void Answer(Action<string> callback, string text)
	{
		// A null callback drops the reply.
		if (callback != null)
			callback(text);
	}

	static void Request(string path, WWWForm form, Action<string> success, Action<string> fail)
	{
		// The runner is made once and kept across scene loads, so pending replies still arrive.
		if (requests == null)
		{
			requests = new GameObject("Web").AddComponent<Requests>();
			UnityEngine.Object.DontDestroyOnLoad(requests.gameObject);
		}
		requests.StartCoroutine(Reply(path, form, success, fail));
	}

	static IEnumerator Reply(string path, WWWForm form, Action<string> success, Action<string> fail)
	{
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		if (string.IsNullOrEmpty(server))
		{
			// Failing one frame later keeps this case asynchronous like a real reply.
			yield return null;
			fail("No connection: no server is set (GAME_SERVER)");
			yield break;
		}
		// TrimEnd avoids a double slash: base "x/" and path "names" give "x/names".
		string url = server.TrimEnd('/') + "/" + path;
		WWW www = form == null ? new WWW(url) : new WWW(url, form);
		yield return www;
		// An empty error counts as success, even when the reply text is empty.
		if (string.IsNullOrEmpty(www.error))
			success(www.text);
		else
			fail(www.error);
	}
}
