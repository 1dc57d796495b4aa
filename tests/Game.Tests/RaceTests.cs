/*
 * Covers a race from roster and intro, through driving, checkpoints, laps and pause, to the result
 * screens of adventure, cup and quick races. Quick, Tournaments and Forest are internal so the
 * other test classes can start races with them. Forest builds on Tournaments, and both Quick and
 * Forest return after the intro is skipped and 3.5 seconds of countdown have run. Me and Speed
 * parse the harness's "cars" listing, where each car has its own line, the player's is marked
 * "(you)" and speed precedes "u/s".
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class RaceTests
	{
		/// <summary>The 3D menu's quick race (a listed circuit at random), the intro skipped and the countdown over.</summary>
		internal static Game Quick()
		{
			var g = new Game("InteractiveInterface");
			g.Do("wait 1", "click BtnQuickRace", "wait 1", "click BtnSkip", "wait 3.5");
			return g;
		}

		/// <summary>MainUI: Play, Adventure and the garage's Go open the 3D menu's tournament list.</summary>
		internal static Game Tournaments(string prefs = null)
		{
			var g = new Game("MainUI", prefs);
			g.Do("click BtnPlay", "click BtnAdventure", "wait 1", "click BtnGo", "wait 2");
			return g;
		}

		/// <summary>The first tournament's first circuit (Sunny Cup, Forest), the intro skipped and the countdown over.</summary>
		internal static Game Forest(string prefs = null)
		{
			var g = Tournaments(prefs);
			g.Do("click SwipeCol", "wait 1", "click Circuit1", "wait 1", "click BtnSkip", "wait 3.5");
			return g;
		}

		/// <summary>
		/// First throws if no line is marked as the player's.
		/// </summary>
		static string Me(Game g) { return g.Do("cars").Split('\n').First(l => l.Contains("(you)")); }

		/// <summary>
		/// The invariant culture makes "." the decimal separator whatever the machine's locale.
		/// </summary>
		static float Speed(string car) { return float.Parse(Regex.Match(car, @"([\d.]+) u/s").Groups[1].Value, CultureInfo.InvariantCulture); }

		[Fact]
		public void J5_RosterFromTheTournamentThenIntroCountdownAndStart()
		{
			// Storm Cup is unlocked with diamonds; its first circuit is rainy Beach.
			using var g = Tournaments();
			// Storm Cup is unlocked and its first circuit opened without skipping the intro, so
			// the intro and countdown timings can be checked.
			g.Do("swipe SwipeCol left", "wait 1", "click BtnUnlock", "wait 1", "click BtnPurchase", "wait 3", "click SwipeCol", "wait 1", "click Circuit1", "wait 1");
			var cars = g.Do("cars");
			Assert.Contains("circuit Beach of Storm Cup: 3 laps, rain on", cars);
			// The player starts sixth with base stats and the default parts.
			Assert.Matches(@"6\. Car5 Jake \(you\): speed 1\.00 accel 1\.00 turbo 2\.0s \| lap 0 .*CHS-001 ESC-001", cars);
			var rivals = Regex.Matches(cars, @"\d\. Car[0-4] \w+: speed ([\d.]+) accel ([\d.]+)");
			Assert.Equal(5, rivals.Count);
			// All five rivals have speed within 0.9 to 1.1.
			Assert.All(rivals, m => Assert.InRange(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0.9f, 1.1f));
			// At 7.5 s the intro's skip button is still up; by 8.3 s the countdown shows 3, and
			// three seconds later GO!, with the clock running.
			g.Do("wait 7.5");
			Assert.Contains("BtnSkip", g.Screen());
			g.Do("wait 0.8");
			Assert.Contains("TxCountDown: 3", g.Screen());
			g.Do("wait 3");
			var go = g.Screen();
			Assert.Contains("TxCountDown: GO!", go);
			Assert.DoesNotContain("TxTime: 00:00:00", go);
			g.Do("wait 1");
			Assert.Contains("4.", Regex.Match(g.Do("cars"), @"1\. Car.*").Value);
		}

		[Fact]
		public void J5_SkipStopsTheFlyByForGood()
		{
			using var g = Tournaments();
			// The camera's position right after Skip must match its position 2.5 seconds later.
			g.Do("click SwipeCol", "wait 1", "click Circuit1", "wait 1", "click BtnSkip");
			var at = Camera(g);
			g.Do("wait 2.5");
			Assert.Equal(at, Camera(g));
		}

		/// <summary>
		/// The type lives in the run's own load context, so the object is reached through dynamic
		/// rather than a compile-time reference.
		/// </summary>
		static string Camera(Game g) { return ((dynamic)g.Call("UnityEngine", "UnityEngine.GameObject", "Find", "GameCamera")).transform.position.ToString(); }

		[Fact]
		public void J6_HoldAcceleratesReleaseBrakesAndOffTheRoadIsPutBack()
		{
			using var g = Forest();
			// Two seconds of hold reach about 5 u/s, and two seconds after release the bike is at
			// rest.
			g.Do("hold Wheel", "wait 2");
			Assert.InRange(Speed(Me(g)), 4.5f, 5.5f);
			g.Do("release", "wait 2");
			Assert.Equal(0f, Speed(Me(g)));
			// Steering left off the road for 40 frames and releasing puts the bike back at its
			// last checkpoint, moving below 1 u/s.
			g.Do("drive 1", "steer left", "frames 40", "release", "wait 1");
			Assert.Matches(@"lap 1 \(last CP1\), 0\.\d u/s \|", Me(g));
		}

		[Fact]
		public void J6_RespawnButtonPutsTheBikeOnItsLastCheckpoint()
		{
			using var g = Forest();
			// Respawn puts the bike on CP1 at rest.
			g.Do("drive 2", "wait 3", "click BtnRespawn");
			Assert.Matches(@"\(last CP1\), 0\.0 u/s", Me(g));
		}

		[Fact]
		public void J7_CheckpointsInOrderCountLapsAndTheHudFollows()
		{
			using var g = Forest();
			// After four checkpoints the HUD reads lap 1 of 3; one more checkpoint makes it lap 2.
			Assert.Contains("drove 4 checkpoint(s)", g.Do("drive 4"));
			var s1 = g.Screen();
			Assert.Contains("TxLap: 1", s1);
			Assert.Contains("TxLaps: /3", s1);
			g.Do("drive 1");
			var s2 = g.Screen();
			Assert.Contains("TxLap: 2", s2);
			Assert.Matches(@"TxPosition: [1-6]/6", s2);
			Assert.NotEqual(Regex.Match(s1, "TxTime: .*").Value, Regex.Match(s2, "TxTime: .*").Value);
			// The running order is the order of progress: places are 1..6 once each.
			var places = Regex.Matches(g.Do("cars"), @"(\d)\. Car").Select(m => m.Groups[1].Value);
			Assert.Equal("123456", string.Concat(places));
		}

		[Fact]
		public void J7_TouchingACheckpointOvertakesNobody()
		{
			using var g = Forest();
			g.Do("hold Wheel");
			// Place and last checkpoint, frame by frame: the frame a checkpoint counts keeps the place of the frame before.
			var me = Enumerable.Range(0, 150).Select(i => Regex.Match(g.Do("frames 1", "cars"), @"(\d)\. [^\n]*\(you\)[^\n]*\(last (CP\d)\)")).ToList();
			// A touch is a frame whose last checkpoint differs from the frame before. The 150
			// frames must hold at least two touches.
			var touches = Enumerable.Range(1, me.Count - 1).Where(i => me[i].Groups[2].Value != me[i - 1].Groups[2].Value).ToList();
			Assert.True(touches.Count >= 2);
			Assert.All(touches, i => Assert.Equal(me[i - 1].Groups[1].Value, me[i].Groups[1].Value));
		}

		[Fact]
		public void J11_PauseFreezesTheRaceContinueResumesSuspendPausesAgainRestarts()
		{
			using var g = Forest();
			g.Do("drive 1", "click BtnPause");
			var paused = g.Screen();
			Assert.Contains("TxPause: PAUSE", paused);
			Assert.Contains("BtnContinue", paused);
			// While paused, two seconds of waiting leave the race clock unchanged.
			g.Do("wait 2");
			Assert.Equal(Regex.Match(paused, "TxTime: .*").Value, Regex.Match(g.Screen(), "TxTime: .*").Value);
			g.Do("click BtnContinue", "wait 1");
			Assert.DoesNotContain("PAUSE", g.Screen());
			// suspend pauses again, BtnAgain reloads Forest at its intro, and Menu from pause
			// returns to the 3D menu.
			g.Do("suspend");
			Assert.Contains("TxPause: PAUSE", g.Screen());
			g.Do("click BtnAgain", "wait 0.2");
			var again = g.Screen();
			Assert.Contains("== Forest", again);
			Assert.Contains("BtnSkip", again);
			g.Do("click BtnPause", "click BtnMenu", "wait 0.5");
			Assert.Contains("== InteractiveInterface", g.Screen());
		}

		[Fact]
		public void J12_AdventureFinishSavesBestPlaceStarsAndDiamondsAndKeepsTheBest()
		{
			using var g = Forest();
			// The finish place is read from the drive output.
			var place = int.Parse(Regex.Match(g.Do("drive 13"), @"place (\d)").Groups[1].Value);
			g.Do("wait 15");
			var end = g.Screen();
			Assert.Contains("Position: [Position" + place + "]", end);
			// Stars are 4 minus the place, with none from fourth place on: first place gets 3
			// stars and fifth gets 0.
			Assert.Equal(System.Math.Max(0, 4 - place), Regex.Matches(end, @"Star0\d: \[Star\]").Count);
			// The diamonds counted up are those picked up in the race plus the place's reward, all saved.
			Assert.Contains("TxDiamonds: " + (int.Parse(g.Pref("Diamonds")) - 50).ToString("0000"), end);
			Assert.Matches(@"TxFinalTime: 00:[23]\d:\d\d", end);
			// The best place is saved as the place minus one, under the cup name, then the
			// circuit, then "P".
			Assert.Equal((place - 1).ToString(), g.Pref("Sunny CupForestP"));
			// A worse place later (the others far ahead) does not replace the best one.
			g.Do("click BtnRetry", "wait 0.2", "click BtnSkip", "wait 20", "drive 13", "wait 8");
			Assert.Equal((place - 1).ToString(), g.Pref("Sunny CupForestP"));
			g.Do("click BtnNext", "wait 0.5");
			Assert.Contains("== InteractiveInterface", g.Screen());
		}

		[Fact]
		public void J12_J25_StarsThatReachTheNextTournamentShowItsUnlockMessageReadableAndOpenIt()
		{
			using var g = Tournaments();
			string end = "";
			// All three Sunny Cup circuits are raced. The text kept is the last circuit's,
			// captured after its result screen.
			for (int c = 1; c <= 3; c++)
				end = g.Do("click SwipeCol", "wait 1", "click Circuit" + c, "wait 1", "click BtnSkip", "wait 3.5", "drive 13", "wait 7.5", "screen",
					"wait 6", "click BtnNext", "wait 2", "click BtnCloseTutorial", "wait 1");
			Assert.Contains("TxPopup: Storm Cup Tournament unlocked:", end);
			Assert.Equal("1", g.Pref("Tournament unlocked: Storm Cup"));
			Assert.Contains("TxTournamentTitle: Storm Cup", g.Do("swipe SwipeCol left", "wait 1", "click SwipeCol", "wait 1", "screen"));
		}

		[Fact]
		public void J12_CupFinishRanksEveryRacerByTimeAndSavesCupPoints()
		{
			using var server = new CupsTests.Server();
			using var g = CupsTests.Cups();
			g.Do("click BtnPlayCup", "wait 1", "click BtnGo", "wait 2", "click BtnSkip", "wait 3.5");
			var place = int.Parse(Regex.Match(g.Do("drive 13"), @"place (\d)").Groups[1].Value);
			g.Do("wait 7.1");
			var ranking = g.Screen();
			var times = Regex.Matches(ranking, @"Time\d: (.*)").Select(m => m.Groups[1].Value.Trim()).ToList();
			// The ranking screen lists five times in ordinal order.
			Assert.Equal(5, times.Count);
			Assert.Equal(times.OrderBy(t => t, System.StringComparer.Ordinal), times);
			// The player's row is at its place, or beside a racer that crossed the line in the same frame; the cup's place is the row.
			int row = int.Parse(Regex.Match(ranking, @"Name(\d): Jake").Groups[1].Value);
			// A racer crossing the line in the same frame can swap rows with the player, so the
			// times at place and at row are compared rather than the rows themselves.
			Assert.Equal(times[place - 1], times[row - 1]);
			// Cup points by row are 10, 8, 6, 4 and 2: row 2 saves 8.
			Assert.Equal(new[] { 10, 8, 6, 4, 2 }[row - 1].ToString(), g.Pref("T0-Score-Me"));
			g.Do("click BtnRankingNext", "wait 4");
			var end = g.Screen();
			Assert.Contains("Position: [Position" + row + "]", end);
			Assert.DoesNotContain("BtnRetry", end);
			g.Do("click BtnNext", "wait 0.5");
			Assert.Contains("== MainUI", g.Screen());
		}

		[Fact]
		public void J12_QuickRaceFinishKeepsItsBestPlaceApartFromAdventures()
		{
			using var g = Quick();
			// The random circuit's name is cut from the scene line to build the pref key, so Beach
			// gives "QuickBeachP".
			var circuit = g.Do("scene").Trim().Substring("scene: ".Length);
			g.Do("drive 13", "wait 12");
			Assert.NotNull(g.Pref("Quick" + circuit + "P"));
			Assert.Contains("BtnRetry", g.Screen());
		}
	}
}
