using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class CupsTests
	{
		/// <summary>The ranking server stand-in on a free loopback port, named by GAME_SERVER for the run.</summary>
		internal sealed class Server : IDisposable
		{
			public readonly RankingServer.RankingServer Rs = new RankingServer.RankingServer();
			public Server() { Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + Rs.Start(0)); }
			public void Dispose() { Environment.SetEnvironmentVariable("GAME_SERVER", null); Rs.Stop(); }
		}

		/// <summary>MainUI's weekly cups, the cartoon name picked the first time.</summary>
		internal static Game Cups(string prefs = null)
		{
			var g = new Game("MainUI", prefs);
			g.Do("click BtnPlay", "click BtnCups", "wait 1");
			if (g.Screen().Contains("[open] PopUpUserName")) g.Do("click BtnNameOk", "wait 1");
			return g;
		}

		/// <summary>Picks the first cup and sends each time as the end of its race does (RankingGUI).</summary>
		static void Send(Game g, params float[] times)
		{
			g.Do("click BtnPlayCup", "wait 1");
			foreach (var t in times)
			{
				g.Call("Game", "CupsManager", "SendTime", t);
				g.Do("wait 0.2");
			}
		}

		[Fact]
		public void J20_J21_ACupRaceTimeGoesToTheServerRankingAndTheNextRunPaysItsFee()
		{
			using var server = new Server();
			server.Rs.NameWords.Clear();
			server.Rs.NameWords.Add("Zorb");
			string prefs;
			using (var g = new Game("MainUI"))
			{
				g.Do("click BtnPlay", "click BtnCups", "wait 1");
				Assert.Contains("TxName1: Zorb", g.Screen());
				g.Do("click BtnNameOk", "wait 1");
				Assert.Matches(@"TxTournamentTimer: \d\d:\d\d:\d\d", g.Screen());
				g.Do("click BtnPlayCup", "wait 1", "click BtnGo", "wait 2", "click BtnSkip", "wait 3.5", "drive 13", "wait 7.1",
					"click BtnRankingNext", "wait 4", "click BtnNext", "wait 2");
				var s = g.Screen().Replace("\r", "");
				var time = Regex.Match(s, @"TxTrackTime: (\d\d:\d\d:\d\d\d)").Groups[1].Value;
				Assert.Contains("TxUserPosition: 1\n  TxUserName: Zorb Zorb Zorb\n  TxUserTime: " + time, s);
				Assert.Contains("TxPriceToPlay: 1", s);
				prefs = g.Prefs;
			}
			using var again = new Game("MainUI", prefs);
			again.Call("Game", "Money", "set_GameMoney", 0);
			again.Do("click BtnPlay", "click BtnCups", "wait 1", "click BtnPlayCup");
			Assert.Contains("TxMessage: Not enough coins to buy this!", again.Screen());
			again.Call("Game", "Money", "set_GameMoney", 5);
			again.Do("wait 2", "click BtnPlayCup", "wait 1", "click BtnGo", "wait 2", "click BtnSkip", "wait 3.5");
			Assert.Contains("TxBestUser: Zorb Zorb Zorb", again.Screen());
			Assert.Equal("4", again.Pref("Money"));
		}

		[Fact]
		public void OnlyABetterTimeIsSentAndTheServerKeepsEachPlayersBest()
		{
			using var server = new Server();
			string prefs;
			using (var other = Cups()) Send(other, 81f);
			using (var g = Cups())
			{
				Send(g, 83.5f, 90f, 80.25f);
				g.Call("Plugins", "CryptoPlayerPrefs", "DeleteKey", "T0-SerieTime");
				g.Do("click BtnBack", "wait 1");
				Send(g, 95f);
				prefs = g.Prefs;
			}
			using var again = Cups(prefs);
			var s = again.Screen();
			Assert.Matches("TxUserPosition: 1\n  TxUserName: .+\n  TxUserTime: 01:20:250\n  TxUserPosition: 2\n  TxUserName: .+\n  TxUserTime: 01:21:000\n  TxUserPosition: 3\n  TxUserTime: 00:00:000", s.Replace("\r", ""));
		}

		[Fact]
		public void AFinishedWeekResetsTheCupsAndBringsItsRewardsOnce()
		{
			using var server = new Server();
			string prefs;
			using (var g = Cups())
			{
				Send(g, 83.5f);
				prefs = g.Prefs;
			}
			server.Rs.CloseWeek();
			using (var g = Cups(prefs))
			{
				var s = g.Screen();
				Assert.Contains("TxNotice: This week's cups are over!", s);
				Assert.Contains("[open] PopUpRewards", s);
				Assert.Contains("TxUserPosition: 1\n  TxUserName: Forest Cup\n  TxUserTime: x01", s.Replace("\r", ""));
				Assert.Contains("TxTrackTime: --:--:--", s);
				g.Do("click BtnRewardsClose", "click BtnLastWeek", "wait 1");
				Assert.Contains("TxUserTime: 01:23:500", g.Screen());
				g.Do("click BtnTrophies", "wait 1", "click BtnRankingTrophies");
				Assert.Contains("TxUserTime: x01", g.Screen());
			}
			using var later = Cups(prefs);
			Assert.DoesNotContain("PopUpRewards", later.Screen());
		}

		[Fact]
		public void WithoutTheServerTheNoConnectionPopUpRetriesUntilItAnswers()
		{
			using var g = Cups();
			Assert.Contains("[open] PopUpNoConnection", g.Screen());
			g.Do("click BtnRetry", "wait 1");
			Assert.Contains("[open] PopUpNoConnection", g.Screen());
			using var server = new Server();
			g.Do("click BtnRetry", "wait 1");
			var s = g.Screen();
			Assert.DoesNotContain("PopUpNoConnection", s);
			Assert.Contains("TxUserPosition: 1", s);
		}
	}
}
