/*
 * Tests of play: the gun's sweep and firing, fireball movement and bounces, tap scoring, combos,
 * forcefields and the difficulty as play time goes on, then in RoundTests the time warp, the
 * turning cloud rings, losing a round and starting again. Most tests call Game.Quiet first, so
 * that only the fireballs a test makes itself are in play. To reach a state fast, tests write
 * DestructionManager's and GunLogic's statics directly (gameTime, mode, score, GunLogic.time,
 * shots) and then step frames, so the game's next update works from those values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Starts a falling fireball (angle 180) 1.2 above the target so that it reaches the target
	/// within the second or so a test waits.
	/// </summary>
	static GameObject DropOn(GameObject target, bool big = false) => Game.Fireball(target.transform.position.x, target.transform.position.y + 1.2f, 180, big);

	// Taps seven fireballs in a row, one a frame.
	static void QuickChain(int hits)
	{
		// Every fireball is made before any is tapped, at x = -2 + 0.6i and y 2 (for seven that is
		// x from -2 to 1.6); each Tap steps one frame, so the hits come one frame apart.
		var fireballs = Enumerable.Range(0, hits).Select(i => Game.Fireball(-2 + i * 0.6f, 2)).ToList();
		foreach (var fireball in fireballs)
			Game.Tap(fireball);
	}

	[Fact]
	public void GoButtonStartsPlayWithThreeRingsOfClouds()
	{
		var scene = Game.Title();
		Game.Click("GoButton");
		Assert.False(Ads.Banner.IsShown);
		Assert.False(Game.Shown("MenuPanel"));
		Assert.False(Game.Shown("GoButton"));
		// The button's label already reads "Again?" as soon as play starts.
		Assert.Equal("Again?", DestructionManager.button.GetComponentInChildren<Text>().text);
		Assert.False(DestructionManager.titleScreen);
		// The camera hand-over takes time: after 36 frames there is no main camera, and by 78
		// frames it is the scene's main camera.
		Game.Run(0.6f);
		Assert.True(Camera.main == null);
		Game.Run(0.7f);
		Assert.Same(scene.MainCamera, Camera.main);
		Assert.False(DestructionManager.menuCamera.GetComponent<Camera>().enabled);
		Assert.Equal(new Vector3(0, 0, -10), DestructionManager.menuCamera.transform.position);
		var clouds = GameObject.FindGameObjectsWithTag("shield").Select(s => s.name).ToList();
		Assert.Equal(30, clouds.Count);
		// Each ring has 20 slots; rings 0 and 2 fill the slots where slot % 4 is 0 or 1 and ring 1
		// fills the rest, so 10 per ring makes 30. For example, slot 5 gives 5 % 4 = 1, so it is
		// in rings 0 and 2.
		for (int slot = 0; slot < 20; slot++)
		{
			bool ring0 = slot % 4 < 2;
			Assert.Equal(ring0, clouds.Contains("shield_0_" + slot));
			Assert.Equal(!ring0, clouds.Contains("shield_1_" + slot));
			Assert.Equal(ring0, clouds.Contains("shield_2_" + slot));
		}
		Game.NoErrors();
	}

	[Fact]
	public void GunSweepsAndFiresFasterFireballsDownwards()
	{
		Game.Play();
		var gun = GameObject.Find("Gun").transform;
		var seen = new HashSet<GameObject>();
		// 600 frames is ten seconds of play.
		for (int frame = 0; frame < 600; frame++)
		{
			Engine.Step();
			Assert.InRange(gun.position.x, -2.1f, 2.1f);
			// HashSet.Add is true only the first time it sees a fireball, so each fireball's angle
			// is checked once, when it first appears.
			foreach (var fireball in GameObject.FindGameObjectsWithTag("projectile").Where(seen.Add))
				Assert.InRange(fireball.GetComponent<ProjectileLogic>().angle, 150, 210);
		}
		Assert.InRange(seen.Count, 9, 12);
		Assert.Equal(seen.Count, DestructionManager.shots);
		var newest = seen.Last(f => f != null).GetComponent<ProjectileLogic>();
		// Speed goes up 0.1 per shot from a base between 1.5 and 2; with 10 shots the range is
		// 2.39 to 3.0.
		Assert.InRange(newest.speed, 1.5f + seen.Count * 0.1f - 0.11f, 2 + seen.Count * 0.1f);
		Game.NoErrors();
	}

	[Fact]
	public void DifficultyFollowsPlayTime()
	{
		Game.Play();
		Game.Quiet();
		// Sets the play time and steps one frame so the game works out the mode from it.
		void At(float seconds)
		{
			DestructionManager.gameTime = seconds;
			Engine.Step();
		}
		// A negative gun timer makes the gun fire on the next frame; setting it to float.MaxValue
		// afterwards stops it firing again.
		void Shoot()
		{
			GunLogic.time = -10;
			Engine.Step();
			GunLogic.time = float.MaxValue;
		}
		// The mode goes up every 15 s: 0 before 15, 1 from 15, 2 from 30 with a 0.6 shot interval,
		// 3 from 45 with 0.8.
		At(14.9f);
		Assert.Equal(0, DestructionManager.mode);
		At(15.1f);
		Assert.Equal(1, DestructionManager.mode);
		At(30.1f);
		Assert.Equal((2, 0.6f), (DestructionManager.mode, DestructionManager.shotInterval));
		At(45.1f);
		Assert.Equal((3, 0.8f), (DestructionManager.mode, DestructionManager.shotInterval));
		// In mode 3 one shot is two fireballs mirrored about x 0, and both count in shots.
		Shoot();
		var twins = GameObject.FindGameObjectsWithTag("projectile");
		Assert.Equal(2, twins.Length);
		Assert.Equal(twins[0].transform.position.x, -twins[1].transform.position.x, 3);
		Assert.Equal(2, GunLogic.shots);
		At(60.1f);
		Assert.Equal((4, 1.5f), (DestructionManager.mode, DestructionManager.shotInterval));
		Game.Quiet();
		// In mode 4 the gun fires a single big fireball straight down.
		Shoot();
		Assert.Equal(180, GameObject.FindGameObjectsWithTag("projectile").Single().GetComponent<ProjectileLogicBig>().angle);
		// A big fireball at x 5.6 is outside the board and is gone after the next frame.
		var offScreen = Game.Fireball(5.6f, 0, 180, true);
		At(75.1f);
		Assert.True(offScreen == null);
		Assert.Equal(1, Game.Count("projectile"));
		// By 75 s the mode is either 5 or has already wrapped round to mode 1 with the time set
		// back to 30.
		Assert.True(DestructionManager.mode == 5 || DestructionManager.mode == 1 && DestructionManager.gameTime == 30);
		DestructionManager.mode = 5;
		At(99.9f);
		Assert.Equal(5, DestructionManager.mode);
		// Mode 5 holds until 100 s, then play goes back to mode 1 with gameTime 30.
		At(100.1f);
		Assert.Equal((1, 30f), (DestructionManager.mode, DestructionManager.gameTime));
		GunLogic.shots = 13;
		GunLogic.time = -10;
		Game.Run(0.5f);
		Assert.Equal(1, Game.Count("projectile"));
		Game.NoErrors();
	}

	[Fact]
	public void FireballsLeaveTheTopBounceAndGoOffScreen()
	{
		Game.Title();
		// Made with CreateProjectile's defaults instead of the helper's, this fireball near the
		// top is still not initialised after 6 frames.
		var fresh = GunLogic.CreateProjectile(new Vector3(0, 4.8f, 0), 180).GetComponent<BaseProjectileLogic>();
		Game.Run(0.1f);
		Assert.False(fresh.init);
		Object.Destroy(fresh.gameObject);

		// Fired sideways at 90 near the right edge, it bounces back to 270 within 30 frames.
		var wall = Game.Fireball(2.2f, 0, 90).GetComponent<BaseProjectileLogic>();
		Game.Run(0.5f);
		Assert.Equal(270, wall.angle, 1);
		Object.Destroy(wall.gameObject);

		var upper = Game.Fireball(-1.5f, 1, 180).GetComponent<BaseProjectileLogic>();
		var lower = Game.Fireball(-1.5f, 0, 0).GetComponent<BaseProjectileLogic>();
		var small = Game.Fireball(1.5f, 1, 180).GetComponent<BaseProjectileLogic>();
		var big = Game.Fireball(1.5f, -0.5f, 0, true).GetComponent<BaseProjectileLogic>();
		Engine.Step();
		(upper.speed, lower.speed, small.speed, big.speed) = (2, 1, 3, 1);
		Game.Run(0.6f);
		Assert.Equal((0f, 180f), (upper.angle, lower.angle));
		Assert.Equal((1.5f, 1.5f), (upper.speed, lower.speed));
		Assert.Equal((2f, 2f), (small.speed, big.speed));

		// Once a fireball falls off the bottom it is destroyed and shots goes down by one, from 3
		// to 2.
		GunLogic.shots = 3;
		foreach (var fireball in GameObject.FindGameObjectsWithTag("projectile"))
			Object.Destroy(fireball);
		var falling = Game.Fireball(2.4f, -4.6f, 180);
		Game.Run(0.5f);
		Assert.True(falling == null);
		Assert.Equal(2, GunLogic.shots);
		Game.NoErrors();
	}

	[Fact]
	public void TappingAFireballBlowsItUpAndScoresByMode()
	{
		Game.Play();
		Game.Quiet();
		var fireball = Game.Fireball(0, 2);
		// A tapped fireball loses its tag at once and scores 10, but it stays for its explosion,
		// for between 15 and 21 frames.
		Game.Tap(fireball);
		Assert.Equal("Untagged", fireball.tag);
		Assert.Equal("10", Game.Text("ScoreUI"));
		Game.Run(0.25f);
		Assert.False(fireball == null);
		Game.Run(0.1f);
		Assert.True(fireball == null);

		// A tap on empty space scores nothing.
		Game.Tap(new Vector3(-2, 3, 0));
		Assert.Equal(10, DestructionManager.score);

		DestructionManager.gameTime = 20;
		// Each hit pays 10 + 5 × mode; the 0.7 s waits keep hits apart, so none of them joins a
		// combo.
		foreach (var (mode, points) in new[] { (1, 15), (2, 20), (3, 25) })
		{
			DestructionManager.mode = mode;
			Game.Run(0.7f);
			int before = DestructionManager.score;
			Game.Tap(Game.Fireball(0, 2));
			Assert.Equal(before + points, DestructionManager.score);
		}

		DestructionManager.mode = 0;
		var big = Game.Fireball(0, 1, 180, true);
		GunLogic.shots = 1;
		// A tapped big fireball breaks into two halves that move apart, and shots goes up by one,
		// from 1 to 2.
		Game.Tap(big);
		var halves = GameObject.FindGameObjectsWithTag("projectile").Select(f => f.transform).ToList();
		Assert.Equal(2, halves.Count);
		Assert.Equal(2, GunLogic.shots);
		float apart = Mathf.Abs(halves[0].position.x - halves[1].position.x);
		Game.Run(0.3f);
		Assert.True(Mathf.Abs(halves[0].position.x - halves[1].position.x) > apart);
		Game.NoErrors();
	}

	[Fact]
	public void QuickHitsBuildACombosThatPaysWhenQuiet()
	{
		Game.Play();
		Game.Quiet();
		// Two hits one frame apart show Combo x2 and score 20 at once.
		QuickChain(2);
		Assert.Equal("<i>Combo x2</i>", Game.Text("Combo"));
		Assert.True(Game.Get<ShrinkingAnim>("ComboTime").active);
		Assert.Equal(20, DestructionManager.score);
		// The combo pays again after it ends: 20 more by 0.65 s while the label still shows, and
		// the label and timer are gone by 1.05 s.
		Game.Run(0.65f);
		Assert.Equal(40, DestructionManager.score);
		Assert.True(Game.Shown("Combo"));
		Game.Run(0.4f);
		Assert.False(Game.Shown("Combo"));
		Assert.False(Game.Shown("ComboTime"));

		// Hits 0.7 s apart make no combo, so they add just 10 each: 40 + 20 = 60.
		Game.Tap(Game.Fireball(0, 2));
		Game.Run(0.7f);
		Game.Tap(Game.Fireball(0, 2));
		Game.Run(1);
		Assert.False(Game.Shown("Combo"));
		Assert.Equal(60, DestructionManager.score);
		Game.NoErrors();
	}

	[Fact]
	public void SevenQuickHitsRaiseAForcefieldThatTakesThreeHits()
	{
		Game.Play();
		Game.Quiet();
		// With no clouds, the fireballs dropped later land on the forcefield and on nothing in
		// front of it.
		Game.ClearClouds();
		// Six quick hits are not enough; the seventh raises the forcefield.
		QuickChain(6);
		Assert.True(DestructionManager.forceField == null);
		QuickChain(1);
		var forcefield = DestructionManager.forceField;
		Assert.True(forcefield != null);
		var colour = forcefield.GetComponent<SpriteRenderer>();
		Game.Run(1.1f);

		DropOn(forcefield);
		Game.Run(1);
		Assert.Equal(new Color(1, 0, 0.64f), colour.color);
		// Another chain of seven while the forcefield stands brings the same object back to white
		// rather than making a new one.
		QuickChain(7);
		Assert.Same(forcefield, GameObject.Find("ForceField"));
		Assert.Equal(Color.white, colour.color);
		Game.Run(1.1f);

		// Each hit drops the colour a step, from pink to red, and uses up the fireball.
		foreach (var after in new[] { new Color(1, 0, 0.64f), Color.red })
		{
			DropOn(forcefield);
			Game.Run(1);
			Assert.Equal(after, colour.color);
			Assert.Equal(0, Game.Count("projectile"));
		}
		// The third hit breaks the forcefield, the fireball is removed and shots falls from 1 to
		// 0, and the round goes on.
		GunLogic.shots = 1;
		DropOn(forcefield);
		Game.Run(1);
		Assert.True(forcefield == null);
		Assert.Equal(0, GunLogic.shots);
		Assert.False(DestructionManager.gameOver);

		// A big fireball is blown up too, and its halves hit the forcefield again.
		QuickChain(7);
		Game.Run(1.1f);
		var big = DropOn(DestructionManager.forceField, big: true);
		Game.Run(1.2f);
		Assert.True(big == null);
		Assert.False(DestructionManager.gameOver);
		Game.NoErrors();
	}
}

public class RoundTests
{
	/// <summary>
	/// Angle in degrees, from -180 to 180, of the object about the board's center.
	/// </summary>
	static float AngleAboutCenter(GameObject obj)
	{
		var offset = obj.transform.position - DestructionManager.center;
		return Mathf.Atan2(offset.y, offset.x) * 180 / Mathf.PI;
	}

	static GameLogic Board => Game.Get<GameLogic>("GameBoard");

	/// <summary>
	/// The time warp changes this shared material's shader, so the tests read it to see whether a
	/// warp is on.
	/// </summary>
	static Material SharedMaterial => Resources.Load("SpriteMaterial", typeof(Material)) as Material;

	[Fact]
	public void TappingTheForcefieldWarpsTimeUntilItShrinksAway()
	{
		Game.Play();
		Game.Quiet();
		Board.CreateForcefield();
		var fireball = Game.Fireball(-1, 2);
		Game.Fireball(1, 2);
		var cloud = GameObject.Find("shield_0_0");
		Engine.Step();
		Game.Tap(DestructionManager.forceField);
		Assert.True(ForcefieldLogic.timeWarp);
		Assert.Same(Shader.Find("Custom/BWShader"), SharedMaterial.shader);
		Assert.Equal(-9, Game.Get<SpriteRenderer>("BackgroundBW").sortingOrder);
		// During the warp one frame moves a fireball a tenth of speed / 60 and turns a cloud a
		// tenth of 15 / 60 degrees, so everything runs at a tenth of its speed.
		float y = fireball.transform.position.y, turn = AngleAboutCenter(cloud);
		var speed = fireball.GetComponent<ProjectileLogic>().speed;
		Engine.Step();
		Assert.Equal(speed * 0.1f / 60, y - fireball.transform.position.y, 4);
		Assert.Equal(15 * 0.1f / 60, AngleAboutCenter(cloud) - turn, 3);
		// The gun still fires during the warp.
		GunLogic.time = -10;
		Engine.Step();
		Assert.Equal(2, Game.Count("projectile"));
		var scale = DestructionManager.forceField.transform.localScale.x;
		// The forcefield shrinks below a quarter of its size within 72 frames and is gone by 84,
		// which ends the warp and puts back the default shader and the background's sorting order.
		Game.Run(1.2f);
		Assert.True(DestructionManager.forceField.transform.localScale.x < scale / 4);
		Game.Run(0.2f);
		Assert.True(DestructionManager.forceField == null);
		Assert.False(ForcefieldLogic.timeWarp);
		Assert.Same(Shader.Find("Sprites/Default"), SharedMaterial.shader);
		Assert.Equal(-11, Game.Get<SpriteRenderer>("BackgroundBW").sortingOrder);

		// Broken by its last hit during the warp, the forcefield ends the warp too.
		Game.Quiet();
		Board.CreateForcefield();
		Engine.Step();
		Game.Tap(DestructionManager.forceField);
		var field = DestructionManager.forceField.transform.position;
		// Three fireballs placed right on the forcefield are enough hits to break it.
		for (int hit = 0; hit < 3; hit++)
			Game.Fireball(field.x, field.y);
		Game.Run(0.1f);
		Assert.True(DestructionManager.forceField == null);
		Assert.False(ForcefieldLogic.timeWarp);
		Assert.Same(Shader.Find("Sprites/Default"), SharedMaterial.shader);
		Game.NoErrors();
	}

	[Fact]
	public void APerfectWarpRegrowsTheCloudsInStepAndPays()
	{
		Game.Play();
		Game.Quiet();
		// Two seconds of play turn the rings away from where they started, so the regrown clouds'
		// angles below test a turned ring.
		Game.Run(2);
		foreach (var name in new[] { "shield_0_0", "shield_1_2", "shield_2_1" })
			Object.Destroy(GameObject.Find(name));
		Board.CreateForcefield();
		var fireballs = new[] { Game.Fireball(-1, 2), Game.Fireball(1, 2) };
		Engine.Step();
		Game.Tap(DestructionManager.forceField);
		// Tapping the last fireball during the warp counts as perfect: every removed cloud regrows
		// and the warp ends at once.
		Game.Tap(fireballs[0]);
		Assert.True(ForcefieldLogic.timeWarp);
		Game.Tap(fireballs[1]);
		Assert.True(Game.Shown("Perfect"));
		Assert.Equal(30, Game.Count("shield"));
		// Two hits, the perfect's 100, and 10 for the chain that the warp's end pays out.
		Assert.Equal(130, DestructionManager.score);
		Assert.False(ForcefieldLogic.timeWarp);
		Assert.Same(Shader.Find("Sprites/Default"), SharedMaterial.shader);
		// Each regrown cloud is 18 degrees on from its ring's next slot, as the ring has turned.
		Assert.Equal(AngleAboutCenter(GameObject.Find("shield_0_1")) + 18, AngleAboutCenter(GameObject.Find("shield_0_0")), 0.1f);
		Assert.Equal(AngleAboutCenter(GameObject.Find("shield_1_3")) + 18, AngleAboutCenter(GameObject.Find("shield_1_2")), 0.1f);
		Assert.Equal(AngleAboutCenter(GameObject.Find("shield_2_0")) - 18, AngleAboutCenter(GameObject.Find("shield_2_1")), 0.1f);

		// With all of ring 0 gone, the first cloud found turns the other way; ring 0 still regrows
		// in step with ring 2.
		Game.Run(2);
		foreach (var cloud in GameObject.FindGameObjectsWithTag("shield").Where(c => c.name.StartsWith("shield_0_")))
			Object.Destroy(cloud);
		Board.CreateForcefield();
		var last = Game.Fireball(0, 2);
		Engine.Step();
		Game.Tap(DestructionManager.forceField);
		Game.Tap(last);
		Assert.Equal(30, Game.Count("shield"));
		Assert.Equal(AngleAboutCenter(GameObject.Find("shield_2_0")), AngleAboutCenter(GameObject.Find("shield_0_0")), 0.1f);
		Game.NoErrors();
	}

	[Fact]
	public void CloudRingsTurnAndTakeAFireballEach()
	{
		Game.Play();
		Game.Quiet();
		var inner = GameObject.Find("shield_0_0");
		var middle = GameObject.Find("shield_1_2");
		var outer = GameObject.Find("shield_2_0");
		var turns = new[] { AngleAboutCenter(inner), AngleAboutCenter(middle), AngleAboutCenter(outer) };
		Game.Run(1);
		// In one second ring 0 and ring 2 each turn +15 degrees and ring 1 turns -15.
		Assert.Equal(turns[0] + 15, AngleAboutCenter(inner), 0.1f);
		Assert.Equal(turns[1] - 15, AngleAboutCenter(middle), 0.1f);
		Assert.Equal(turns[2] + 15, AngleAboutCenter(outer), 0.1f);

		GunLogic.shots = 1;
		// A fireball 0.3 above an outer cloud hits it within 18 frames; both are destroyed and
		// shots goes back to 0.
		var fireball = Game.Fireball(outer.transform.position.x, outer.transform.position.y + 0.3f);
		Game.Run(0.3f);
		Assert.True(fireball == null && outer == null);
		Assert.Equal(29, Game.Count("shield"));
		Assert.Equal(0, GunLogic.shots);
		Game.NoErrors();
	}

	[Fact]
	public void AFireballOnTheCoreEndsTheRoundAndKeepsTheRecord()
	{
		string prefs = System.IO.Path.GetTempFileName();
		Game.Play(prefs);
		Game.Quiet();
		Game.ClearClouds();
		Game.Tap(Game.Fireball(0, 2));
		var core = DestructionManager.core;
		var heights = new List<float>();
		// Over 120 frames the core bobs up and down between 0.05 and 0.1.
		for (int frame = 0; frame < 120; frame++, Engine.Step())
			heights.Add(core.transform.position.y);
		Assert.InRange(heights.Max() - heights.Min(), 0.05f, 0.1f);

		// A fireball on the core ends the round at once: an explosion Animator under the core, the
		// banner, the saved record and the high score; the Go button comes back as "Again?" after
		// 72 more frames, once the core is gone.
		Game.Fireball(core.transform.position.x, core.transform.position.y + 1);
		Game.Run(0.5f);
		Assert.True(DestructionManager.gameOver);
		Assert.True(core.GetComponentInChildren<Animator>() != null);
		Assert.True(Ads.Banner.IsShown);
		Assert.Contains("record=10", System.IO.File.ReadAllText(prefs));
		Assert.Equal("HI: 10", Game.Text("HiScoreUI"));
		Assert.False(Game.Shown("GoButton"));
		Game.Run(1.2f);
		Assert.True(core == null);
		Assert.Equal("Again?", Game.Text("GoButtonText"));
		Game.NoErrors();
	}

	[Fact]
	public void AgainStartsAFreshRound()
	{
		Game.Play();
		Game.Run(5);
		// The mode, shot interval and score are set away from their defaults, and a fireball is
		// left in flight, so the checks after Go show that each one is reset.
		DestructionManager.mode = 2;
		DestructionManager.shotInterval = 0.6f;
		DestructionManager.score = 40;
		Game.LoseRound();
		Game.Fireball(0, 2);
		Game.Click("GoButton");
		Assert.Equal("0", Game.Text("ScoreUI"));
		Assert.Equal((0, 1f), (DestructionManager.mode, DestructionManager.shotInterval));
		Assert.True(DestructionManager.core != null && !DestructionManager.gameOver);
		Assert.Equal(0, Game.Count("projectile"));
		Assert.Equal(30, Game.Count("shield"));
		Assert.False(Game.Shown("GoButton"));
		Game.NoErrors();
	}
}
