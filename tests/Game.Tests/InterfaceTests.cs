/*
 * Drives the 3D menu scene "InteractiveInterface", the level select and the multiplayer lobby
 * through the Game harness. Each test starts a fresh run, sends click, swipe, hold, key and wait
 * commands, then checks the printed screen, the current scene and saved prefs. Menu is the usual
 * entry point, and ToAdventureList and CupRace chain the garage tabs, closing each tab's tutorial
 * pop-up before Go is pressed again. Persistence is checked by passing one run's prefs file to a
 * later Menu call, which the harness treats as a restart. Cup tests open CupsTests.Server first
 * and keep it open for the whole test.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>The older 3D menu "InteractiveInterface" and the level select and lobby screens.</summary>
	public class InterfaceTests
	{
		/// <summary>
		/// Opens the 3D menu, on a fresh prefs file or on the given one, and lets one second of
		/// game time pass before handing the run back.
		/// </summary>
		static Game Menu(string prefs = null)
		{
			var g = new Game("InteractiveInterface", prefs);
			g.Do("wait 1");
			return g;
		}

		[Fact]
		public void J23_MainMenuOpensStoreAndSettingsAndBackQuits()
		{
			// Opens the store and then settings, closing each before the next. After settings'
			// back button, Escape on the main menu ends the session, which is read through Ended.
			using var g = Menu();
			Assert.Contains("BtnQuickRace: Quick race", g.Screen());
			Assert.Contains("[open] Store", g.Do("click BtnStore", "wait 1", "screen"));
			Assert.Contains("[open] wSettings", g.Do("click BtnCloseStore", "wait 1", "click BtnSettings", "wait 1", "screen"));
			g.Do("click BtnSettingsBack", "wait 1.5", "key Escape");
			Assert.True(g.Ended);
		}

		[Fact]
		public void J23_QuickRaceLoadsAListedCircuitThroughTheLoadingScene()
		{
			using var g = Menu();
			// The quick race picks its circuit at random, so any of the six listed circuit scenes
			// passes.
			Assert.Matches("scene: (Forest|Beach|Desert|Snow|City|Volcano)", g.Do("click BtnQuickRace", "wait 1", "scene"));
		}

		[Fact]
		public void J24_GarageTabsThenGoRacingOpensTheAdventureList()
		{
			using var g = Menu();
			// From the first garage tab, clicking the speed upgrade brings up no buy button.
			g.Do("click BtnAdventure", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnUpgradeSpeed", "wait 1");
			Assert.DoesNotContain("BtnBuyUpgrade", g.Screen());
			// The buy button appears once the Stats tab is open and its tutorial is closed.
			g.Do("click BtnStats", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnUpgradeSpeed", "wait 1");
			Assert.Contains("BtnBuyUpgrade: Buy", g.Screen());
			g.Do("click BtnBuyUpgrade", "wait 1");
			// The purchase is saved as Speed level 2, and the wallet then reads 900, zero-padded
			// to seven digits.
			Assert.Equal("2", g.Pref("Speed"));
			Assert.Contains("TxMoney: 0000900", g.Screen());
			// From the Stats tab, the first BtnRun moves on to the next tab, whose tutorial is
			// closed. The second BtnRun opens the adventure list, where BtnRun is no longer on
			// screen.
			g.Do("click BtnRun", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnRun", "wait 1.5");
			var list = g.Screen();
			Assert.Contains("TxTournament: Sunny Cup", list);
			Assert.DoesNotContain("BtnRun", list);
		}

		[Fact]
		public void J22_GarageTabsShowTheirBadgeOnceEach()
		{
			// Each of the three garage tabs shows its tutorial text on the first visit. The run is
			// then disposed and its prefs file reused, and in the restarted menu none of the tabs
			// shows TxTutorial, so the seen state was saved.
			string prefs;
			using (var g = Menu())
			{
				Assert.Contains("TxTutorial: Customize your bike here.", g.Do("click BtnAdventure", "wait 1", "screen"));
				Assert.Contains("TxTutorial: Upgrade speed", g.Do("click BtnCloseTutorial", "wait 1.5", "click BtnStats", "wait 1", "screen"));
				Assert.Contains("TxTutorial: Choose your driver here.", g.Do("click BtnCloseTutorial", "wait 1.5", "click BtnCharacters", "wait 1", "screen"));
				prefs = g.Prefs;
			}
			using var again = Menu(prefs);
			again.Do("click BtnAdventure", "wait 1", "click BtnStats", "wait 1", "click BtnCharacters", "wait 1");
			Assert.DoesNotContain("TxTutorial", again.Screen());
		}

		/// <summary>Main menu, adventure garage, its tabs up to the drivers; then Go opens the adventure list.</summary>
		static void ToAdventureList(Game g, params string[] inDrivers)
		{
			// From the adventure garage, two BtnRun presses step through the tabs, closing each
			// tutorial, and end on the drivers tab. The caller's commands run there, and a last
			// BtnRun opens the list.
			g.Do("click BtnAdventure", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnRun", "wait 1", "click BtnCloseTutorial", "wait 1",
				"click BtnRun", "wait 1", "click BtnCloseTutorial", "wait 1");
			// An empty inDrivers makes Do send nothing, so the drivers tab is left as it is.
			g.Do(inDrivers);
			g.Do("click BtnRun", "wait 1.5");
		}

		[Fact]
		public void J19_J25_AdventureFromMainUIsGarageOpensTheListThatUnlocksTheNextTournamentAndLoadsItsCircuit()
		{
			// Starts from MainUI's garage, whose Go lands in this scene's tournament list.
			using var g = RaceTests.Tournaments();
			var list = g.Screen();
			Assert.Contains("== InteractiveInterface", list);
			Assert.Contains("TxTournament: Sunny Cup", list);
			// Swiping left shows the next tournament, Storm Cup. Unlocking it is saved as "1"
			// under the cup's name, and the diamonds then read 40.
			g.Do("swipe SwipeCol left", "wait 1", "click BtnUnlock", "wait 1", "click BtnPurchase", "wait 3");
			Assert.Equal("1", g.Pref("Storm Cup"));
			Assert.Contains("TxDiamonds: 0000040", g.Screen());
			Assert.Contains("TxTournamentTitle: Storm Cup", g.Do("click SwipeCol", "wait 1", "screen"));
			// The unlocked cup's second circuit loads the Snow scene.
			Assert.Contains("scene: Snow", g.Do("click Circuit2", "wait 1", "scene"));
		}

		[Fact]
		public void UnlockIsRefusedWhenNotNextAndWhenDiamondsAreShort()
		{
			using var g = Menu();
			// Buying the driver two arrows to the right leaves 20 diamonds. That is enough for one
			// unlock but not for a second.
			ToAdventureList(g, "click BtnArrowRight", "click BtnArrowRight", "click BtnChar", "wait 1", "click BtnBuyChar", "wait 1");
			Assert.Contains("TxDiamonds: 0000020", g.Screen());
			// Two swipes reach Night Cup, which is not the next one to unlock, so it shows no
			// BtnUnlock and the harness reports the click as missing.
			var night = g.Do("swipe SwipeCol left", "wait 1", "swipe SwipeCol left", "wait 1", "screen", "click BtnUnlock");
			Assert.Contains("TxTournament: Night Cup", night);
			Assert.Contains("no such object on screen: BtnUnlock", night);
			// One swipe back, Storm Cup is unlocked, taking the diamonds from 20 to 10.
			g.Do("swipe SwipeCol right", "wait 1", "click BtnUnlock", "wait 1", "click BtnPurchase", "wait 3");
			// Night Cup is next now, but with 10 diamonds the purchase is refused. The diamonds
			// stay at 10 and no Night Cup pref is written.
			var shortOf = g.Do("swipe SwipeCol left", "wait 1", "click BtnUnlock", "wait 1", "click BtnPurchase", "screen");
			Assert.Contains("TxMessage: Not enough diamonds", shortOf);
			Assert.Contains("TxDiamonds: 0000010", shortOf);
			Assert.Null(g.Pref("Night Cup"));
		}

		[Fact]
		public void RefusedUnlockPopUpClosesAndTheListSwipesAgain()
		{
			using var g = Menu();
			ToAdventureList(g, "click BtnArrowRight", "click BtnArrowRight", "click BtnChar", "wait 1", "click BtnBuyChar", "wait 1");
			// The same refused Night Cup purchase is made, then its pop-up is closed with
			// BtnCloseAdventure. A right swipe must still move the list back to Storm Cup.
			g.Do("swipe SwipeCol left", "wait 1", "click BtnUnlock", "wait 1", "click BtnPurchase", "wait 3", "swipe SwipeCol left", "wait 1",
				"click BtnUnlock", "wait 1", "click BtnPurchase", "click BtnCloseAdventure", "wait 1", "swipe SwipeCol right", "wait 1");
			Assert.Contains("TxTournament: Storm Cup", g.Screen());
		}

		[Fact]
		public void J27_StoreGateHeldReachesUnpaidBillingAndPurchasesStayOwnedAfterRestart()
		{
			// The MainUI garage, met first on the way here, has marked the free parts owned.
			string prefs;
			// This MainUI run only opens the garage; its prefs file is then carried into the 3D
			// menu runs.
			using (var ui = new Game("MainUI"))
			{
				ui.Do("click BtnPlay", "click BtnAdventure", "wait 1");
				prefs = ui.Prefs;
			}
			using (var g = Menu(prefs))
			{
				// The store's purchase gate needs a long press. A one-second hold leaves the gate
				// title up, and a 3.5-second hold gets through to billing, which fails because no
				// purchase was approved.
				g.Do("click BtnStore", "wait 1", "click BtnCoins1", "wait 1", "hold BtnHold", "wait 1", "release");
				Assert.Contains("TxGateTitle", g.Screen());
				Assert.Contains("TxMessage: Sorry, your purchase failed!", g.Do("hold BtnHold", "wait 3.5", "release", "screen"));
				// Garage purchases follow: wheels WHL-002, a turbo upgrade and the driver two
				// arrows to the right. Afterwards the wallet reads 500.
				g.Do("click BtnCloseStore", "wait 1", "click BtnAdventure", "wait 1", "click BtnCloseTutorial", "wait 1",
					"click customWheels", "wait 1", "click 1_WHL-002_Pro2/PriceBoxItems", "wait 1", "click BtnBuyItem", "wait 1.5",
					"click BtnStats", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnUpgradeTurbo", "wait 1", "click BtnBuyUpgrade", "wait 1",
					"click BtnCharacters", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnArrowRight", "click BtnArrowRight", "click BtnChar",
					"wait 1", "click BtnBuyChar", "wait 1");
				Assert.Contains("TxMoney: 0000500", g.Screen());
			}
			// After a restart every purchase is still saved: the wheels owned and fitted, turbo at
			// level 2, the driver selected and 20 diamonds.
			using var again = Menu(prefs);
			Assert.Equal("1", again.Pref("WHL-002"));
			Assert.Equal("WHL-002", again.Pref("MyWheels"));
			Assert.Equal("2", again.Pref("Turbo"));
			Assert.Equal("Princess", again.Pref("SelectedChar"));
			Assert.Contains("TxDiamonds: 0000020", again.Screen());
		}

		[Fact]
		public void J27_StorePacksPageTurnsAndBuyBuysThePackShown()
		{
			using var g = Menu();
			g.Do("click BtnStore", "wait 1", "click BtnPacksArea", "wait 1", "swipe Packs left", "wait 1", "click BtnBuyPack", "wait 1");
			// The billing plugin's test hook approves the next purchase, so the long hold that
			// follows completes it and the shown pack is saved as owned.
			g.Call("Plugins", "GoogleIAB", "ApproveNextPurchaseForTest");
			g.Do("hold BtnHold", "wait 3.5", "release", "wait 1");
			Assert.Equal("1", g.Pref("AdventureTimePackStore"));
		}

		[Fact]
		public void RefusedGaragePurchasesLeaveTheirPopUpsClosableAndGoWorking()
		{
			using var g = Menu();
			// The first wheels are bought, then the next wheels are tried with a shorter wait.
			// That item's pop-up must close with BtnCloseItem.
			g.Do("click BtnAdventure", "wait 1", "click BtnCloseTutorial", "wait 1", "click customWheels", "wait 1", "click 1_WHL-002_Pro2/PriceBoxItems",
				"wait 1", "click BtnBuyItem", "wait 1.5", "click 2_WHL-003_Pro3/PriceBoxItems", "wait 1", "click BtnBuyItem", "wait 0.5");
			Assert.DoesNotContain("BtnCloseItem", g.Do("click BtnCloseItem", "wait 1", "screen"));
			// Two driver buys follow, then the driver pop-up is closed. BtnRun must still leave
			// the garage for the list.
			g.Do("click BtnCharacters", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnArrowRight", "click BtnArrowRight", "click BtnArrowRight",
				"click BtnChar", "wait 1", "click BtnBuyChar", "wait 1", "click BtnArrowRight", "click BtnChar", "wait 1", "click BtnBuyChar", "wait 0.5",
				"click BtnCloseChar", "wait 1", "click BtnRun", "wait 1.5");
			Assert.DoesNotContain("BtnRun", g.Screen());
		}

		/// <summary>Cups from the main menu, a cup picked, the garage tabs gone through with Go: the cup's circuit loads.</summary>
		static string CupRace(Game g, string cup)
		{
			// The cup argument is a button suffix, so "T1" clicks BtnPlayT1. Three BtnRun presses,
			// each followed by closing a tutorial, step through the garage and start the race. The
			// output ends with the scene line.
			return g.Do("click BtnCups", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnPlay" + cup, "wait 1", "click BtnCloseTutorial",
				"wait 1", "click BtnRun", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnRun", "wait 1", "click BtnCloseTutorial", "wait 1",
				"click BtnRun", "wait 2", "scene");
		}

		[Fact]
		public void J26_CupsShowRankingsPaidAgainUnlockWithDiamondsAndTheWeekEndBringsRewardsAndTrophies()
		{
			// The server stays open across all four runs below, and its week is closed before the
			// last one.
			using var server = new CupsTests.Server();
			using (var rival = Menu())
			{
				// A first run races the same cup and finishes it before the player's run.
				CupRace(rival, "T1");
				CupsTests.Finish(rival, 3);
			}
			string prefs;
			using (var g = Menu())
			{
				Assert.Contains("scene: Beach", CupRace(g, "T1"));
				CupsTests.Finish(g);
				prefs = g.Prefs;
			}
			using (var g = Menu(prefs))
			{
				// Carriage returns are stripped so that the pattern's \n matches whatever line
				// ending the screen uses.
				var s = g.Screen().Replace("\r", "");
				// Captures the times of ranking rows 1 and 2. The ordinal comparison puts the
				// earlier time first as long as both times have the same digit layout.
				var rows = Regex.Match(s, "txUserPosition: 1\n  txUserName: .+\n  txUserTime: (.+)\n  txUserPosition: 2\n  txUserName: .+\n  txUserTime: (.+)");
				Assert.True(string.CompareOrdinal(rows.Groups[1].Value, rows.Groups[2].Value) < 0);
				// A cup already played is offered again for 1 diamond. Buying it saves T1-Unlocked
				// and takes exactly one from the saved diamonds.
				Assert.Contains("TxPlayPrice: 1", s);
				var diamonds = int.Parse(g.Pref("Diamonds"));
				g.Do("click BtnCups", "wait 1", "click BtnPlayT1", "wait 1", "click BtnBuyCup", "wait 2");
				Assert.Equal("1", g.Pref("T1-Unlocked"));
				Assert.Equal((diamonds - 1).ToString(), g.Pref("Diamonds"));
			}
			// After the week is closed, the next restart shows the rewards and the end notice and
			// offers no play price. The trophies tab then counts one trophy in series 2.
			server.Rs.CloseWeek();
			using var next = Menu(prefs);
			var week = next.Screen();
			Assert.Contains("TxRewards: Ben 10 Cup #1", week);
			Assert.Contains("TxNotice: This week's cups are over!", week);
			Assert.DoesNotContain("TxPlayPrice", week);
			Assert.Contains("TxSeries2: x1", next.Do("click BtnCloseRewards", "click BtnTrophies", "wait 1", "screen"));
		}

		[Fact]
		public void J28_ACupRaceSpendsEnergyAndTheRepairCountsDownWithANotificationUntilDiamondsRepairIt()
		{
			using var server = new CupsTests.Server();
			string prefs;
			using (var g = Menu())
			{
				// One cup race takes one health point, leaving 4 saved.
				CupRace(g, "T1");
				Assert.Equal("4", g.Pref("Health"));
				prefs = g.Prefs;
			}
			using var again = Menu(prefs);
			// On restart the start output carries a health notification, and the repair timer
			// reads 39:5x, just under forty minutes.
			Assert.Contains("[notification] Health at", again.StartOutput);
			Assert.Matches("TxRepairTime: 39:5\\d", again.Screen());
			// Repairing with diamonds sets health to 5 and removes RepairTime. The diamonds then
			// read 30 and the timer is gone from the screen.
			again.Do("click BtnRepair", "wait 1", "click BtnRepairDiamonds", "wait 1");
			Assert.Equal("5", again.Pref("Health"));
			Assert.Null(again.Pref("RepairTime"));
			var s = again.Screen();
			Assert.Contains("TxDiamonds: 0000030", s);
			Assert.DoesNotContain("TxRepairTime", s);
		}

		[Fact]
		public void RepairIsRefusedWhenDiamondsAreShort()
		{
			using var server = new CupsTests.Server();
			string prefs;
			using (var g = Menu())
			{
				CupRace(g, "T0");
				prefs = g.Prefs;
			}
			using var again = Menu(prefs);
			// Buying the driver three arrows to the right leaves 10 diamonds. The repair is
			// refused, and diamonds and health stay at 10 and 4.
			again.Do("click BtnAdventure", "wait 1", "click BtnCharacters", "wait 1", "click BtnArrowRight", "click BtnArrowRight", "click BtnArrowRight",
				"click BtnChar", "wait 1", "click BtnBuyChar", "wait 1", "click BtnRepair", "wait 1", "click BtnRepairDiamonds");
			Assert.Contains("TxMessage: Not enough diamonds", again.Screen());
			Assert.Equal("10", again.Pref("Diamonds"));
			Assert.Equal("4", again.Pref("Health"));
		}

		[Fact]
		public void J29_LevelSelectSwipesThroughTheCircuitsWrapsRoundAndLoadsOne()
		{
			using var g = new Game("SelectLevel");
			// One swipe up selects City. Two more swipes wrap the list back round so that BtnNext
			// loads Forest.
			Assert.Contains("Level-City: [Selected]", g.Do("wait 1", "swipe SelectLevel up", "wait 1", "screen"));
			g.Do("swipe SelectLevel up", "wait 1", "swipe SelectLevel up", "wait 1");
			Assert.Contains("scene: Forest", g.Do("click BtnNext", "wait 1", "scene"));
		}

		[Fact]
		public void J30_LobbyGoesFromConnectionToGameTypeToWaiting()
		{
			using var g = new Game("Multiplayer");
			// Choosing Wi-Fi shows the game-type choice, and creating a game shows the waiting
			// text.
			Assert.Contains("BtnCreateGame: Create a game", g.Do("wait 1", "click BtnWiFi", "wait 1", "screen"));
			Assert.Contains("Waiting for players...", g.Do("click BtnCreateGame", "wait 1", "screen"));
		}
	}
}
