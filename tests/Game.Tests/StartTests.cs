/*
 * Checks the game's start-up flow by driving a Game with text commands and reading back its screen
 * text and saved preferences: the logo scene shows, the legal pop-up opens on first launch, and
 * accepting records AcceptedTerms before the tutorial loads.
 */
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void J1_ExpansionFileFoundLoadsTheLogoScene()
		{
			using var g = new Game();
			g.Do("wait 0.5");
			Assert.Contains("== Logos", g.Screen());
		}

		[Fact]
		public void J2_FirstLaunchShowsLegalPopUpAndAcceptGoesToTheTutorial()
		{
			using var g = new Game();
			g.Do("wait 1.5");
			var screen = g.Screen();
			Assert.Contains("[open] PopUpLegal", screen);
			Assert.Contains("read and accept our Privacy Policy", screen);
			Assert.Contains("[web view] file:///android_asset/PrivacyPolicy.html", g.Do("click BtnPrivacy"));
			g.Do("wait 3");
			Assert.Contains("== Logos", g.Screen());
			g.Do("click BtnAccept", "wait 3.5");
			Assert.Equal("1", g.Pref("AcceptedTerms"));
			Assert.Contains("== Tutorial", g.Screen());
		}

		[Fact]
		public void J2_TapSkipsTheWaitOnlyOnceTermsAreAccepted()
		{
			string prefs;
			using (var first = new Game())
			{
				// Tapping before terms are accepted does not skip ahead, so the pop-up still
				// opens.
				first.Do("wait 1.5", "tap", "wait 0.5");
				Assert.Contains("[open] PopUpLegal", first.Screen());
				first.Do("click BtnAccept");
				prefs = first.Prefs;
			}
			// Preferences saved by the first run seed this one, so it starts as a launch with
			// terms already accepted.
			using var second = new Game(prefs: prefs);
			second.Do("wait 1.5");
			Assert.DoesNotContain("[open] PopUpLegal", second.Screen());
			second.Do("tap", "wait 0.2");
			Assert.Contains("== Tutorial", second.Screen());
		}
	}
}
