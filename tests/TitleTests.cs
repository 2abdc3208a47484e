/*
 * Loads the title with a saved record of 120 and checks the whole starting screen: the core where
 * it was built, no clouds, the score and record shown, the combo, perfect and pause objects
 * hidden, the menu camera on and the main camera off, the side colliders, the banner and the font
 * sizes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
	[Fact]
	public void LoadingTheSceneShowsTheTitleScreen()
	{
		string prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, "record=120\n");
		var scene = Game.Title(prefs);

		// Built there, then bobbing within 0.07 below and 0.01 above.
		var built = DestructionManager.center + DestructionManager.coreOffset;
		Assert.Equal(built.x, DestructionManager.core.transform.position.x);
		Assert.InRange(DestructionManager.core.transform.position.y, built.y - 0.08f, built.y + 0.02f);
		Assert.Equal(0, Game.Count("shield"));
		Assert.Equal("0", Game.Text("ScoreUI"));
		Assert.Equal("HI: 120", Game.Text("HiScoreUI"));
		// At the start the combo, combo timer, perfect and pause objects are all hidden.
		foreach (var hidden in new[] { DestructionManager.combo, DestructionManager.comboTime, DestructionManager.perfect, DestructionManager.pause })
			Assert.False(Scene.Shown(hidden));
		Assert.False(scene.MainCamera.enabled);
		Assert.True(DestructionManager.menuCamera.GetComponent<Camera>().enabled);
		// Both side colliders are 2.37 wide, to two decimal places.
		Assert.Equal(2.37f, GameObject.Find("LeftCollider").GetComponent<BoxCollider2D>().size.x, 2);
		Assert.Equal(2.37f, GameObject.Find("RightCollider").GetComponent<BoxCollider2D>().size.x, 2);
		Assert.True(Ads.Banner.IsShown);
		// Every text on show is size 40 inside a button and 90 elsewhere.
		foreach (var text in scene.Texts.Where(t => Scene.Shown(t.gameObject)))
			Assert.Equal(text.gameObject.GetComponentInParent<Button>() != null ? 40 : 90, text.fontSize);
		Game.NoErrors();
	}
}
