/*
 * Drives MainUI's store and garage through coin, diamond and in-app purchases and checks the
 * screen text and saved prefs, including after a restart from the same prefs file. Garage opens
 * the adventure garage; Online and Solve come from MainUITests through the static using.
 */
using Xunit;
using static Game.Tests.MainUITests;

namespace Game.Tests
{
	public class EconomyTests
	{
		static Game Garage(string prefs = null)
		{
			var g = new Game("MainUI", prefs);
			g.Do("click BtnPlay", "click BtnAdventure", "wait 1");
			return g;
		}

		[Fact]
		public void J15_CoinPackPassesTheQuizButUnpaidBillingFailsAndTheWalletStays()
		{
			using var online = new Online();
			using var g = new Game("MainUI");
			g.Do("click BtnStore", "wait 1", "click BtnCoins1", "wait 1");
			Solve(g);
			Assert.Contains("TxMessage: Sorry, your purchase failed!", g.Screen());
			// A failed billing never writes Money, so the pref is absent rather than zero.
			Assert.Null(g.Pref("Money"));
		}

		[Fact]
		public void J15_J31_ApprovedPurchaseCreditsThePackUnderMoneysIds()
		{
			using var online = new Online();
			using var g = Garage();
			g.Do("click WHL-003", "wait 1", "click BtnPartPack3", "wait 1");
			// Approval is set on the billing plugin before Solve, so this purchase succeeds where
			// the previous test's fails.
			g.Call("Plugins", "GoogleIAB", "ApproveNextPurchaseForTest");
			Solve(g);
			var s = g.Screen();
			Assert.Contains("TxMessage: Your purchase was successful!", s);
			// The money counter is zero-padded to seven digits: 11000 shows as 0011000.
			Assert.Contains("TxMoney: 0011000", s);
			Assert.Equal("11000", g.Pref("Money"));
		}

		[Fact]
		public void J16_DriverBoughtWithCoinsIsChosenAndTooFewCoinsAreRefused()
		{
			using var g = Garage();
			g.Do("click BtnCustomCharacter", "wait 1", "click Finn", "wait 1", "click BtnBuyCharCoins", "wait 2");
			Assert.Equal("200", g.Pref("Money"));
			Assert.Equal("Finn", g.Pref("SelectedChar"));
			g.Do("click Marcelline", "wait 1", "click BtnBuyCharCoins", "wait 0.5");
			var s = g.Screen();
			Assert.Contains("TxMessage: Not enough coins to buy this!", s);
			Assert.Contains("TxMoney: 0000200", s);
			// The refused driver leaves no pref, and the 200 coins left after buying Finn stay.
			Assert.Null(g.Pref("Marcelline"));
		}

		[Fact]
		public void J17_J18_PartAndUpgradeBoughtStayOwnedAfterARestart()
		{
			string prefs;
			using (var g = Garage())
			{
				g.Do("click WHL-002", "wait 1", "click BtnBuyPart", "wait 2");
				g.Do("click BtnCustomStats", "wait 1", "click BtnSpeed", "wait 1", "click BtnBuyUpgrade", "wait 4");
				Assert.Contains("TxPriceSpeed: 5", g.Screen());
				Assert.Equal("600", g.Pref("Money"));
				Assert.Equal("47", g.Pref("Diamonds"));
				prefs = g.Prefs;
			}
			using (var g = Garage(prefs))
			{
				Assert.Equal("WHL-002", g.Pref("MyWheels"));
				Assert.Contains("TxItem: WHL-002\n  TxItem: WHL-003", g.Screen().Replace("\r", ""));
				g.Do("click BtnCustomStats", "wait 1");
				Assert.Contains("TxPriceSpeed: 5", g.Screen());
			}
		}
	}
}
