/*
 * Tests coin and diamond pickups, power-ups, turbo purchases, in-race billing and audio codes
 * during races started through RaceTests' helpers. Race writes the given text as a fresh prefs
 * file before the Forest race starts, so a test can begin from chosen saved values. Hud reads a
 * number printed after a name, and Answer solves the parental quiz's product so that billing can
 * be reached. Purchases go through after the billing plugin's test hook approves the next one;
 * without it the game reports a failed purchase.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class ItemTests
	{
		/// <summary>An adventure race on Forest from saved values, the intro skipped and the countdown over.</summary>
		static Game Race(string saved = "")
		{
			// The text is written before the run starts so the game reads it as its prefs. It uses
			// tab-separated lines like the Money line in the first test.
			var prefs = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N") + ".prefs");
			File.WriteAllText(prefs, saved);
			return RaceTests.Forest(prefs);
		}

		/// <summary>
		/// Reads the first run of digits after "name: ". If the name is not on screen, int.Parse
		/// throws.
		/// </summary>
		static int Hud(string screen, string name) { return int.Parse(Regex.Match(screen, name + @": (\d+)").Groups[1].Value); }

		static string Answer(string screen)
		{
			// Takes one digit on each side of the x, so "TxQuestion: 7x8=" gives "56".
			var q = Regex.Match(screen, @"TxQuestion: (\d)x(\d)=");
			return (int.Parse(q.Groups[1].Value) * int.Parse(q.Groups[2].Value)).ToString();
		}

		[Fact]
		public void J8_CoinsAndDiamondsCreditTheWalletAndTheMilestoneMessageShowsOnce()
		{
			// With 1195 coins saved, the coins from two checkpoints pass 1200. The popup shows,
			// M1200 is saved, and after more driving the popup does not come back.
			using var g = Race("Money\ti\t1195\n");
			g.Do("drive 2");
			var s = g.Screen();
			Assert.Contains("TxPopup: Congratulations, you got more than 1200 / coins.", s);
			Assert.Equal(g.Pref("Money"), Hud(s, "TxMoney").ToString());
			Assert.Equal("1", g.Pref("M1200"));
			g.Do("drive 4", "wait 6");
			s = g.Screen();
			Assert.DoesNotContain("TxPopup", s);
			// Diamonds start at 50, so a higher HUD count means some were picked up. The HUD must
			// also match the saved value.
			Assert.True(Hud(s, "TxDiamondsHud") > 50);
			Assert.Equal(g.Pref("Diamonds"), Hud(s, "TxDiamondsHud").ToString());
		}

		[Fact]
		public void J8_ItemsComeBackEachLapAndBoughtDoublingDoublesTheCoins()
		{
			// The doubler is bought on the result screen, behind the in-race quiz.
			using var g = Race();
			// Thirteen checkpoints finish the race. On the result screen, the doubler's buy opens
			// the quiz that is answered below.
			var offer = g.Do("drive 13", "wait 7.5", "click BtnDoubleCoins", "screen");
			g.Call("Plugins", "GoogleIAB", "ApproveNextPurchaseForTest");
			g.Do("click Answer", "type " + Answer(offer), "click BtnParentalOk", "wait 1");
			Assert.Equal("1", g.Pref("DoubleCoins"));
			int start = int.Parse(g.Pref("Money"));
			// After a retry, the coins are measured over the first four checkpoints and then over
			// eight. A larger second figure shows the items came back. The saved wallet gains
			// twice the coins collected: from 1000 with 30 picked up, it saves 1060.
			g.Do("click BtnRetry", "wait 0.2", "click BtnSkip", "wait 3.5", "drive 4");
			int lap1 = Hud(g.Screen(), "TxMoney") - start;
			g.Do("drive 4");
			int both = Hud(g.Screen(), "TxMoney") - start;
			Assert.True(both > lap1);
			Assert.Equal((start + 2 * both).ToString(), g.Pref("Money"));
		}

		[Fact]
		public void J12_AWrongQuizAnswerStaysRefusedWhenTheRightOneFollows()
		{
			using var g = Race();
			var offer = g.Do("drive 13", "wait 7.5", "click BtnDoubleCoins", "screen");
			// A wrong answer of 0 and then the right one: the quiz pop-up closes, but the doubler
			// button is still there, so nothing was bought.
			g.Do("click Answer", "type 0", "click BtnParentalOk", "wait 0.5", "click Answer", "type " + Answer(offer), "click BtnParentalOk", "wait 1");
			var s = g.Screen();
			Assert.DoesNotContain("ParentalPopUp", s);
			Assert.Contains("BtnDoubleCoins", s);
		}

		[Fact]
		public void J9_ABoxFillsThePowerUpButtonAndUsingItPutsItsEffectOnACar()
		{
			using var g = Race();
			// Drives one checkpoint at a time, at most 14 times, until the player's car line shows
			// it holds a power-up.
			for (int i = 0; i < 14 && !Regex.IsMatch(g.Do("drive 1", "cars"), @"\(you\).*\| holds"); i++) { }
			var button = Regex.Match(g.Do("wait 0.6", "screen"), @"(BtnPowerUp\w+): \[(\w+)\]").Groups[1].Value;
			Assert.NotEqual("", button);
			g.Do("click " + button, "wait 0.3");
			Assert.DoesNotContain(button, g.Screen());
			// The effect can take a while to land, so up to ten half-second samples are checked
			// for a hit.
			Assert.Contains(Enumerable.Range(0, 10).Select(i => g.Do("wait 0.5", "cars")), c => c.Contains("| hit by "));
		}

		[Fact]
		public void J9_ADriverHitByAHazardIsDazed()
		{
			using var g = RaceTests.Tournaments();
			// The adventure's races, each power-up used as it comes, until a hazard hits a bike.
			string hit = "";
			// Up to three circuits are raced. After each checkpoint the right power-up button is
			// pressed, and the loop stops at the first hazard hit found in the car lines.
			for (int c = 1; c <= 3 && hit == ""; c++)
			{
				g.Do("click SwipeCol", "wait 1", "click Circuit" + c, "wait 1", "click BtnSkip", "wait 3.5");
				for (int i = 0; i < 13 && hit == ""; i++)
					hit = Regex.Match(g.Do("drive 1", "cars", "click BtnPowerUpRight"), @".*hit by (Tomato|Cloud|Anchor|Ice|Bubble|Water).*").Value;
				// Each race is finished and left, and its tutorial closed, before the next circuit
				// is picked.
				g.Do("wait 13.5", "click BtnNext", "wait 2", "click BtnCloseTutorial", "wait 1");
			}
			// TrimEnd drops the trailing line ending so that EndsWith sees the dazed status.
			Assert.EndsWith("| Dazed_Attack", hit.TrimEnd());
		}

		[Fact]
		public void J10_TurboThenBuysWithDiamondsUntilTooFewOpenTheBuyDiamondsPopUp()
		{
			using var g = Race();
			// After two frames the player's car is on turbo, and the turbo button is replaced by a
			// buy offer at 10.
			g.Do("click BtnTurbo", "frames 2");
			Assert.Matches(@"\(you\).*\| turbo", g.Do("cars"));
			var offer = g.Screen();
			Assert.Contains("TxTurboPrice: 10", offer);
			Assert.DoesNotContain("BtnTurbo:", offer);
			g.Do("click BtnBuyTurbo", "wait 2.1", "click BtnTurbo", "click BtnBuyTurbo", "wait 2.1", "click BtnTurbo");
			// 10 and then 20 of the 50 diamonds, and those picked up on the way.
			int left = int.Parse(g.Pref("Diamonds"));
			// From 50 diamonds, the buys at 10 and then 20 plus the pickups leave between 20 and
			// 29.
			Assert.InRange(left, 20, 29);
			// A third buy, at 30, is more than is left, and pack 1 opens the buy-diamonds pop-up
			// over a paused race.
			g.Do("click BtnBuyTurbo");
			var popup = g.Do("click BtnPack1", "screen");
			Assert.Contains("[open] BuyDiamondsPopUp", popup);
			Assert.Contains("TxPause: PAUSE", popup);
			// Unpaid billing fails; a test-approved pack is credited and the turbo can be bought.
			Assert.Contains("Sorry, your purchase failed!", g.Do("click Answer", "type " + Answer(popup), "click BtnParentalOk", "screen"));
			g.Call("Plugins", "GoogleIAB", "ApproveNextPurchaseForTest");
			var bought = g.Do("wait 0.5", "click BtnPack1", "screen");
			Assert.Contains("Your purchase was successful!", g.Do("click Answer", "type " + Answer(bought), "click BtnParentalOk", "wait 0.5", "screen"));
			// The pack adds 100 diamonds and the turbo bought afterwards costs 30: for example, 25
			// left becomes 125 and then 95.
			Assert.Equal((left + 100).ToString(), g.Pref("Diamonds"));
			g.Do("click BtnContinue", "click BtnBuyTurbo");
			Assert.Equal((left + 70).ToString(), g.Pref("Diamonds"));
		}

		[Fact]
		public void J32_AHeardAudioCodeUnlocksItsContentAndOpensThePack()
		{
			using var g = RaceTests.Quick();
			// A wrong code changes nothing. Code 158601 opens pack6 without pausing the race and
			// unlocks Princess; heard again, it unlocks Finn.
			g.Do("drive 1", "code 999");
			Assert.DoesNotContain("BtnContinue", g.Screen());
			g.Do("code 158601", "frames 1");
			var pack = g.Screen();
			Assert.Contains("Pack: [pack6]", pack);
			Assert.Contains("BtnContinue", pack);
			Assert.DoesNotContain("TxPause", pack);
			Assert.Equal("1", g.Pref("Princess"));
			g.Do("code 158601");
			Assert.Equal("1", g.Pref("Finn"));
		}

		[Fact]
		public void J32_ACodeHeardInACupRaceFromMainUIOpensThePackAndTheCutShowsItsItem()
		{
			using var server = new CupsTests.Server();
			using var g = CupsTests.Cups();
			// A cup race started from MainUI: code 158602 opens pack8, whose fourth content
			// appears only after CutZone is swiped right.
			g.Do("click BtnPlayCup", "wait 1", "click BtnGo", "wait 2", "click BtnSkip", "wait 3.5", "drive 1", "code 158602", "frames 1");
			var pack = g.Screen();
			Assert.Contains("Pack: [pack8]", pack);
			Assert.DoesNotContain("Content4", pack);
			Assert.Contains("Content4: [gumball", g.Do("swipe CutZone right", "screen"));
			// The next pack waits for its own cut: a tap beside it opens nothing.
			g.Do("wait 5", "code 158601", "frames 1", "tap", "wait 1");
			Assert.DoesNotContain("Content4", g.Screen());
		}
	}
}
