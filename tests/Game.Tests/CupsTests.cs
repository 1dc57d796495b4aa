/*
 * Plays MainUI's weekly cups against a ranking server on a loopback port and checks what reaches
 * the server, the saved prefs and the screen text. Server points the game at that server through
 * the process-wide GAME_SERVER variable, and disposing it mid-test stands for a lost connection.
 * Race starts the first cup and hands over to Finish, which scripts the countdown, the drive and
 * the result screens back to the cups; tests reopen a game from the saved prefs file to check what
 * survives a restart.
 */
using System;
using System.IO;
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
			/// <summary>
			/// Start(0) returns the port the server got, and that port becomes the address placed
			/// in the variable.
			/// </summary>
			public Server() { Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + Rs.Start(0)); }
			/// <summary>
			/// The variable is cleared before the server stops, so a test that disposes early
			/// leaves no address set.
			/// </summary>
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

		/// <summary>Drives a loaded cup race to its end, starting late by the given seconds, and returns to the cups; the cups screen.</summary>
		internal static string Finish(Game g, float late = 0)
		{
			// late is added to the countdown wait, so Finish(g, 3) waits 6.5 seconds before
			// driving and posts a slower time; carriage returns are stripped so expectations can
			// use \n.
			return g.Do("click BtnSkip", "wait " + (3.5f + late), "drive 13", "wait 7.1", "click BtnRankingNext", "wait 4", "click BtnNext", "wait 2", "screen").Replace("\r", "");
		}

		/// <summary>Races MainUI's first cup.</summary>
		static string Race(Game g, float late = 0)
		{
			g.Do("click BtnPlayCup", "wait 1", "click BtnGo", "wait 2");
			return Finish(g, late);
		}

		/// <summary>
		/// The time is fixed-width text, so ordinal comparison orders it like a number, e.g.
		/// 01:02:345 before 01:05:000; no match gives an empty string.
		/// </summary>
		static string TrackTime(string screen) { return Regex.Match(screen, @"TxTrackTime: (\d\d:\d\d:\d\d\d)").Groups[1].Value; }

		[Fact]
		public void J20_J21_ACupRaceTimeGoesToTheServerRankingAndTheNextRunPaysItsFee()
		{
			using var server = new Server();
			// With a single name word the generated name is predictable: the pop-up offers Zorb
			// and the ranking shows Zorb Zorb Zorb.
			server.Rs.NameWords.Clear();
			server.Rs.NameWords.Add("Zorb");
			string prefs;
			using (var g = new Game("MainUI"))
			{
				g.Do("click BtnPlay", "click BtnCups", "wait 1");
				Assert.Contains("TxName1: Zorb", g.Screen());
				g.Do("click BtnNameOk", "wait 1");
				Assert.Matches(@"TxTournamentTimer: \d{2,}:\d\d:\d\d", g.Screen());
				var s = Race(g);
				Assert.Contains("TxUserPosition: 1\n  TxUserName: Zorb Zorb Zorb\n  TxUserTime: " + TrackTime(s), s);
				Assert.Contains("TxPriceToPlay: 1", s);
				prefs = g.Prefs;
			}
			// The saved game comes back with no coins, then with five.
			File.AppendAllText(prefs, "Money\ti\t0\n");
			using (var broke = new Game("MainUI", prefs))
			{
				broke.Do("click BtnPlay", "click BtnCups", "wait 1", "click BtnPlayCup");
				Assert.Contains("TxMessage: Not enough coins to buy this!", broke.Screen());
			}
			// Five coins cover the fee of 1 shown after the first race, leaving the 4 checked at
			// the end.
			File.AppendAllText(prefs, "Money\ti\t5\n");
			using var again = new Game("MainUI", prefs);
			again.Do("click BtnPlay", "click BtnCups", "wait 1", "click BtnPlayCup", "wait 1", "click BtnGo", "wait 2", "click BtnSkip", "wait 3.5");
			Assert.Contains("TxBestUser: Zorb Zorb Zorb", again.Screen());
			Assert.Equal("4", again.Pref("Money"));
		}

		[Fact]
		public void OnlyABetterTimeIsSavedAndSent()
		{
			using var server = new Server();
			using var g = Cups();
			var slow = TrackTime(Race(g, 3));
			var fast = Race(g);
			Assert.True(string.CompareOrdinal(TrackTime(fast), slow) < 0);
			Assert.Contains("TxUserPosition: 1\n  TxUserName: " + g.Pref("UserName") + "\n  TxUserTime: " + TrackTime(fast), fast);
			// A third, late race is slower, so the screen keeps the best time and the saved value
			// must not change.
			var saved = g.Pref("T0-SerieTime");
			Assert.Contains("TxTrackTime: " + TrackTime(fast), Race(g, 3));
			Assert.Equal(saved, g.Pref("T0-SerieTime"));
		}

		[Fact]
		public void ATimeTheServerNeverGotIsNotKeptAsBestSoTheNextRaceIsSent()
		{
			using var server = new Server();
			using var g = Cups();
			g.Do("click BtnPlayCup", "wait 1", "click BtnGo", "wait 2");
			// Stopping the server before the result screens means the finished time cannot be
			// sent, and none is saved.
			server.Dispose();
			Finish(g);
			Assert.Null(g.Pref("T0-SerieTime"));
			// A new server publishes a new address; after the retry even a late-started race is
			// sent, because no best time was kept.
			using var back = new Server();
			g.Do("click BtnRetry", "wait 1");
			var s = Race(g, 3);
			Assert.Contains("TxUserPosition: 1\n  TxUserName: " + g.Pref("UserName") + "\n  TxUserTime: " + TrackTime(s), s);
		}

		[Fact]
		public void AFinishedWeekResetsTheCupsAndBringsItsRewards()
		{
			using var server = new Server();
			string prefs, time;
			using (var g = Cups())
			{
				time = TrackTime(Race(g));
				prefs = g.Prefs;
			}
			server.Rs.CloseWeek();
			using (var g = Cups(prefs))
			{
				var s = g.Screen();
				Assert.Contains("TxNotice: This week's cups are over!", s);
				Assert.Contains("[open] PopUpRewards", s);
				Assert.Contains("TxUserPosition: 1\n  TxUserName: Forest Cup\n  TxUserTime: x01", s.Replace("\r", ""));
				// Closing the week clears the saved track time, while last week's ranking still
				// holds the time raced before the close.
				Assert.Contains("TxTrackTime: --:--:--", s);
				g.Do("click BtnRewardsClose", "click BtnLastWeek", "wait 1");
				Assert.Contains("TxUserTime: " + time, g.Screen());
				g.Do("click BtnTrophies", "wait 1", "click BtnRankingTrophies");
				Assert.Contains("TxUserTime: x01", g.Screen());
			}
		}

		[Fact]
		public void WithoutTheServerTheNoConnectionPopUpRetriesUntilItAnswers()
		{
			using var g = Cups();
			// No Server is running here, so the no-connection pop-up opens and stays through a
			// retry until one is started.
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
