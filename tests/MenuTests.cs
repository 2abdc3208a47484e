/*
 * Tests of the menus and of moving between title, play, pause, tutorial and quitting, run through
 * the Game helper, which resets the game's statics on each Title or Play. Each test drives the
 * scene with clicks, taps, Escape and stepped frames, then reads back UI text, tagged objects,
 * DestructionManager statics and, where a record matters, the prefs file. Prefs gives a test its
 * own file of record lines, so what a round saves can be read straight from disk.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Writes the record lines to a new temporary file and returns its path for Game.Title or
	/// Game.Play to load; an empty string gives a file with no record yet.
	/// </summary>
	static string Prefs(string records)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, records);
		return file;
	}

	/// <summary>
	/// Taps one fixed screen point and steps a frame; the tutorial moves on with a tap that lands
	/// on no particular object.
	/// </summary>
	static void TapScreen()
	{
		Engine.Tap(540, 960);
		Engine.Step();
	}

	[Fact]
	public void EscapePausesAndTheButtonResumes()
	{
		Game.Play();
		Game.Run(2);
		Game.Escape();
		Assert.True(Game.Shown("Pause"));
		Assert.Equal("Resume", Game.Text("GoButtonText"));
		Assert.True(Ads.Banner.IsShown);
		// A fireball, the gun, a cloud and the core are all things that move during play, so any
		// of them moving while paused would show the pause leaking.
		var moving = new[] { GameObject.FindGameObjectsWithTag("projectile")[0], GameObject.Find("Gun"), GameObject.Find("shield_0_0"), DestructionManager.core };
		var before = moving.Select(o => o.transform.position).ToList();
		// One paused second is 60 stepped frames, and every position has to stay exactly the same.
		Game.Run(1);
		Assert.Equal(before, moving.Select(o => o.transform.position));
		Game.Click("GoButton");
		Assert.False(Ads.Banner.IsShown);
		Assert.False(Game.Shown("GoButton") || Game.Shown("Pause"));
		Game.Run(0.2f);
		// After 0.2 s, which is 12 frames, the first object, the fireball, has to have moved
		// again.
		Assert.NotEqual(before[0], moving[0].transform.position);
		Game.NoErrors();
	}

	[Fact]
	public void EscapeWhilePausedOrAfterGameOverGoesBackToTheTitle()
	{
		// With an empty prefs file there is no record yet, so the 10 points scored below become
		// the record.
		string prefs = Prefs("");
		Game.Play(prefs);
		Game.Quiet();
		Game.Tap(Game.Fireball(0, 2));
		// This fireball is left in flight so that going back to the title also has to clear it.
		Game.Fireball(-1, 2);
		var core = DestructionManager.core;
		// Starting a forcefield and tapping it begins the time warp, so the two Escapes also have
		// to end the warp.
		Game.Get<GameLogic>("GameBoard").CreateForcefield();
		Engine.Step();
		Game.Tap(DestructionManager.forceField);
		Game.Escape();
		// The first Escape pauses and the second, given while paused, goes back to the title.
		Game.Escape();
		Assert.False(ForcefieldLogic.timeWarp);
		Assert.Contains("record=10", File.ReadAllText(prefs));
		Assert.Equal("HI: 10", Game.Text("HiScoreUI"));
		Assert.True(core == null && DestructionManager.core != null);
		Assert.Equal(0, Game.Count("projectile") + Game.Count("shield"));
		Assert.True(DestructionManager.menuCamera.GetComponent<Camera>().enabled && DestructionManager.menuCamera.GetComponent<MenuLogic>().menu);
		Assert.True(Camera.main == null);
		Assert.True(Ads.Banner.IsShown);
		// The menu panel is still hidden right after the return and shows within 1.2 s (72
		// frames).
		Assert.False(Game.Shown("MenuPanel"));
		Game.Run(1.2f);
		Assert.True(Game.Shown("MenuPanel"));
		Assert.Equal(new Vector3(0, -3, -10), DestructionManager.menuCamera.transform.position);

		Game.Click("GoButton");
		Game.Run(1.3f);
		Assert.Equal(30, Game.Count("shield"));
		Game.LoseRound();
		Assert.True(DestructionManager.gameOver);
		// After game over a single Escape goes to the title, with no pause screen in between.
		Game.Escape();
		Assert.True(DestructionManager.titleScreen && !DestructionManager.gameOver && DestructionManager.core != null);
		Game.Run(1.2f);
		Assert.True(Game.Shown("MenuPanel"));
		Game.NoErrors();
	}

	[Fact]
	public void SlowModeSwitchesTheRecordAndTheSpeedUp()
	{
		// Normal mode's record is 50; slow mode reads its own key, which is missing, so it shows
		// 0.
		string prefs = Prefs("record=50\n");
		Game.Title(prefs);
		Game.Click("SlowButton");
		// Slow mode uses the recordSlow key and raises shot speed by 0.05 each time instead of
		// 0.1.
		Assert.Equal(("recordSlow", 0.05f), (DestructionManager.hiScorePrefabKey, DestructionManager.shotSpeedIncrement));
		Assert.Equal("HI: 0", Game.Text("HiScoreUI"));
		Game.Click("GoButton");
		Game.Run(1.3f);
		Game.Quiet();
		Game.Tap(Game.Fireball(0, 2));
		Game.Escape();
		Game.Escape();
		// A 10-point slow round saves under recordSlow and leaves the normal record of 50 alone.
		Assert.Contains("recordSlow=10", File.ReadAllText(prefs));
		Game.Run(1.2f);
		// Each click of SlowButton switches the mode, so the second click shows normal's 50 and
		// the third shows slow's 10, which has now been saved.
		Game.Click("SlowButton");
		Assert.Equal(("record", 0.1f), (DestructionManager.hiScorePrefabKey, DestructionManager.shotSpeedIncrement));
		Assert.Equal("HI: 50", Game.Text("HiScoreUI"));
		Game.Click("SlowButton");
		Assert.Equal("HI: 10", Game.Text("HiScoreUI"));
		Game.NoErrors();
	}

	[Fact]
	public void TheTutorialWalksThroughItsStages()
	{
		Game.Title();
		Game.Click("TutorialButton");
		// During the tutorial the banner, the menu panel and the main canvas are all hidden, and
		// GameLogic stays disabled while TutorialLogic runs.
		Assert.False(Ads.Banner.IsShown || Game.Shown("MenuPanel") || Game.Shown("Canvas"));
		var board = GameObject.Find("GameBoard");
		Assert.False(board.GetComponent<GameLogic>().enabled);
		Assert.True(board.GetComponent<TutorialLogic>().enabled);
		Assert.StartsWith("Welcome", Game.Text("TutorialText"));
		Game.Run(1.3f);
		TapScreen();
		TapScreen();
		Assert.StartsWith("To help you", Game.Text("TutorialText"));
		Assert.Equal(30, Game.Count("shield"));
		TapScreen();
		var fireball = GameObject.FindGameObjectsWithTag("projectile").Single();
		// One frame after the fireball is placed here it has lost its tag, and the only tagged
		// projectile left is a new one above y 4.
		fireball.transform.position = new Vector3(2, -1.7f, 0);
		Engine.Step();
		Assert.Equal("Untagged", fireball.tag);
		Assert.True(GameObject.FindGameObjectsWithTag("projectile").Single().transform.position.y > 4);

		TapScreen();
		TapScreen();
		Assert.StartsWith("You can destroy", Game.Text("TutorialText"));
		// The third hit moves on at once to stage 5, whose label reads "Combo x 3".
		foreach (var (score, combo) in new[] { ("10", ""), ("20", "<i>Combo x2</i>"), ("30", "<i>Combo x 3</i>") })
		{
			Game.Tap(GameObject.FindGameObjectsWithTag("projectile").Single());
			Assert.Equal((score, combo), (Game.Text("TutorialScore"), Game.Shown("TutorialCombo") ? Game.Text("TutorialCombo") : ""));
			Game.Run(0.3f);
		}
		Assert.StartsWith("Well done", Game.Text("TutorialText"));
		TapScreen();
		Game.Run(1.05f);
		Assert.True(Game.Get<ShrinkingAnim>("TutorialComboTime").active);
		TapScreen();
		TapScreen();
		Assert.True(DestructionManager.forceField != null);
		TapScreen();
		TapScreen();
		// At this stage a screen tap does not advance the text; only tapping the forcefield moves
		// the tutorial on.
		Assert.Equal("Try doing it now.", Game.Text("TutorialText"));
		TapScreen();
		Assert.Equal("Try doing it now.", Game.Text("TutorialText"));
		Game.Tap(DestructionManager.forceField);
		Assert.True(ForcefieldLogic.timeWarp);
		// Three fireballs are in play when the warp starts, one is gone after 30 frames, and all
		// are gone with the warp over 72 frames later.
		Assert.Equal(3, Game.Count("projectile"));
		Game.Run(0.5f);
		Assert.Equal(2, Game.Count("projectile"));
		TapScreen();
		Assert.StartsWith("The Time Warp", Game.Text("TutorialText"));
		Game.Run(1.2f);
		Assert.Equal(0, Game.Count("projectile"));
		Assert.False(ForcefieldLogic.timeWarp);
		TapScreen();
		// Neither the screen tap nor the Escape moves the text off the Time Warp stage.
		Game.Escape();
		Assert.StartsWith("The Time Warp", Game.Text("TutorialText"));
		// Four taps take the tutorial through stages 12 to 15 and end it, handing the board back
		// to GameLogic and bringing back the canvas and the banner.
		for (int stage = 12; stage <= 15; stage++)
			TapScreen();
		Assert.True(board.GetComponent<GameLogic>().enabled);
		Assert.False(board.GetComponent<TutorialLogic>().enabled || Game.Shown("TutorialCanvas"));
		Assert.True(Game.Shown("Canvas") && Ads.Banner.IsShown);
		Game.Run(1.2f);
		Assert.True(Game.Shown("MenuPanel"));

		Game.Click("TutorialButton");
		// An Escape right after the tutorial starts goes back to the title without quitting; an
		// Escape on the title quits, as the last test shows.
		Game.Escape();
		Assert.True(Game.Shown("Canvas") && !Engine.HasQuit);
		Game.Run(1.2f);
		Game.Click("TutorialButton");
		Game.Run(1.3f);
		TapScreen();
		TapScreen();
		// BackButton in the middle of the tutorial gives the board back to GameLogic and removes
		// the tutorial's clouds.
		Game.Click("BackButton");
		Assert.True(board.GetComponent<GameLogic>().enabled && Game.Count("shield") == 0);
		Game.NoErrors();
	}

	[Fact]
	public void QuittingKeepsABeatenRecordForTheNextStart()
	{
		// A record of 5 is beaten by a single 10-point hit.
		string prefs = Prefs("record=5\n");
		Game.Play(prefs);
		Game.Quiet();
		Game.Tap(Game.Fireball(0, 2));
		// Quitting during play writes the beaten record without the round ending first, and a
		// fresh Title then reads it back.
		Engine.Quit();
		Assert.Contains("record=10", File.ReadAllText(prefs));
		Game.Title(prefs);
		Assert.Equal("HI: 10", Game.Text("HiScoreUI"));
		// Escape on the title screen quits.
		Game.Escape();
		Assert.True(Engine.HasQuit);
		Game.NoErrors();
	}
}
