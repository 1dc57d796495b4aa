using Xunit;

namespace Game.Tests
{
	/// <summary>The older 3D menu "InteractiveInterface" and the level select and lobby screens.</summary>
	public class InterfaceTests
	{
		static Game Menu(string prefs = null)
		{
			var g = new Game("InteractiveInterface", prefs);
			g.Do("wait 1");
			return g;
		}

		[Fact]
		public void J23_MainMenuOpensStoreAndSettingsAndBackQuits()
		{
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
			Assert.Matches("scene:? \"?(Forest|Beach|Desert|Snow|City|Volcano)", g.Do("click BtnQuickRace", "wait 1", "scene"));
		}

		[Fact]
		public void J24_GarageTabsThenGoRacingOpensTheAdventureList()
		{
			using var g = Menu();
			g.Do("click BtnAdventure", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnUpgradeSpeed", "wait 1");
			Assert.DoesNotContain("BtnBuyUpgrade", g.Screen());
			g.Do("click BtnStats", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnUpgradeSpeed", "wait 1");
			Assert.Contains("BtnBuyUpgrade: Buy", g.Screen());
			g.Do("click BtnBuyUpgrade", "wait 1");
			Assert.Equal("2", g.Pref("Speed"));
			Assert.Contains("TxMoney: 0000900", g.Screen());
			g.Do("click BtnRun", "wait 1", "click BtnCloseTutorial", "wait 1", "click BtnRun", "wait 1.5");
			var list = g.Screen();
			Assert.Contains("TxTournament: Sunny Cup", list);
			Assert.DoesNotContain("BtnRun", list);
		}

		[Fact]
		public void J29_LevelSelectSwipesToTheNextCircuitAndLoadsIt()
		{
			using var g = new Game("SelectLevel");
			Assert.Matches("scene:? \"?City", g.Do("wait 1", "swipe SelectLevel up", "wait 1", "click BtnNext", "wait 1", "scene"));
		}

		[Fact]
		public void J30_LobbyGoesFromConnectionToGameTypeToWaiting()
		{
			using var g = new Game("Multiplayer");
			Assert.Contains("BtnCreateGame: Create a game", g.Do("wait 1", "click BtnWiFi", "wait 1", "screen"));
			Assert.Contains("Waiting for players...", g.Do("click BtnCreateGame", "wait 1", "screen"));
		}
	}
}
