/*
 * Walks a Game started in the Tutorial scene through its lessons with text commands. It checks the
 * prompts, the hand stored in GameControl, the lap-based power-up and coin lessons, and that
 * finishing or skipping ends in MainUI with OnClearTutorial set to MainUI.
 */
using Xunit;

namespace Game.Tests
{
	public class TutorialTests
	{
		[Fact]
		public void J3_TutorialRunsFromTheControlChoiceToMainUIAndIsNotShownAgain()
		{
			using var g = new Game("Tutorial");
			Assert.Contains("TxTutorial0: Choose the hand you steer with.", g.Do("wait 1", "screen"));
			var start = g.Do("click BtnLeft", "wait 0.5", "screen");
			Assert.Contains("TxTutorial1: Hold the wheel to go", start);
			Assert.Contains("TxHintTouch: Hold the wheel to accelerate.", start);
			Assert.Equal("Left", g.Pref("GameControl"));
			Assert.Contains("Hand: [Hand]", g.Do("click BtnCloseHint", "wait 3", "screen"));
			// Choosing the left hand puts the wheel on the right.
			Assert.Contains("wheel on the right", g.Do("cars"));
			// The free lap ends on the second lap: controls stop and the power-up lesson shows.
			for (int i = 0; i < 6 && !g.Screen().Contains("BtnPowerUps"); i++) g.Do("drive 5", "click BtnCloseHint");
			Assert.Contains("TxLap: 2", g.Screen());
			Assert.Contains("(the game waits)", g.Do("drive 1"));
			g.Do("click BtnPowerUps", "wait 3.2", "click BtnNext");
			Assert.Contains("TxTutorial2: Pick up the coins on this lap!", g.Screen());
			// Each round drives five seconds and closes any hint, for at most six rounds. The
			// assertion after the loop fails if the next lesson never appears.
			for (int i = 0; i < 6 && !g.Screen().Contains("TxTutorial3"); i++) g.Do("drive 5", "click BtnCloseHint");
			Assert.Contains("TxTutorial3: Well done!", g.Screen());
			g.Do("click BtnNext", "wait 0.5");
			Assert.Contains("== MainUI", g.Screen());
			Assert.Equal("MainUI", g.Pref("OnClearTutorial"));
		}

		[Fact]
		public void J3_SkipLeavesForMainUI()
		{
			using var g = new Game("Tutorial");
			// Skipping sets the same preference as finishing.
			g.Do("wait 1", "click BtnSkipTutorial", "wait 0.5");
			Assert.Contains("== MainUI", g.Screen());
			Assert.Equal("MainUI", g.Pref("OnClearTutorial"));
		}
	}
}
