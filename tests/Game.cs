// Test helper: a fresh start of the game as the example builds it, with what scripts wrote to
// standard error kept for the test to read.
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	public static readonly StringWriter Errors = new StringWriter();
	public static Scene Scene;

	// Loads the scene again, with the game's statics set afresh as at a new run (cleared, then their
	// initializers run again), and shows the title.
	public static Scene Title(string prefsFile = null)
	{
		Console.SetError(Errors);
		Errors.GetStringBuilder().Clear();
		foreach (var type in new[] { typeof(DestructionManager), typeof(GunLogic), typeof(ForcefieldLogic), typeof(Ads) })
		{
			foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			if (type.TypeInitializer == null)
				continue;
			// Reflection's Invoke no longer runs a type initializer twice; a call from IL does.
			var rerun = new DynamicMethod("Rerun", null, null, type, true);
			var il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
		}
		Scene = Scene.Load(prefsFile);
		Run(0.1f);
		return Scene;
	}

	// From the title into play, with the camera moved to the centre.
	public static Scene Play(string prefsFile = null)
	{
		Title(prefsFile);
		Click("GoButton");
		Run(1.3f);
		return Scene;
	}

	// Stops the gun and clears the fireballs, so that a test places its own.
	public static void Quiet()
	{
		GunLogic.time = float.MaxValue;
		GunLogic.shots = 0;
		foreach (var fireball in GameObject.FindGameObjectsWithTag("projectile"))
			UnityEngine.Object.Destroy(fireball);
		Engine.Step();
	}

	public static void ClearClouds()
	{
		foreach (var cloud in GameObject.FindGameObjectsWithTag("shield"))
			UnityEngine.Object.Destroy(cloud);
		Engine.Step();
	}

	// A fireball onto the core, with no cloud or forcefield in its way, and the explosions waited out.
	public static void LoseRound()
	{
		Quiet();
		ClearClouds();
		Fireball(DestructionManager.core.transform.position.x, DestructionManager.core.transform.position.y + 1);
		Run(2.5f);
	}

	public static void Run(float seconds) => Engine.Step((int)Math.Round(seconds * 60));

	public static void Click(string button)
	{
		Assert.True(Scene.Click(button), button + " is not shown");
		Engine.Step();
	}

	public static void Tap(GameObject obj) => Tap(obj.transform.position);

	public static void Tap(Vector3 world)
	{
		var point = Scene.ToScreen(world);
		Engine.Tap(point.x, point.y);
		Engine.Step();
	}

	public static void Escape()
	{
		Engine.PressEscape();
		Engine.Step();
	}

	// A fireball already clear of the board's top, so that it bounces.
	public static GameObject Fireball(float x, float y, float angle = 180, bool big = false) => GunLogic.CreateProjectile(new Vector3(x, y, 0), angle, big, false);

	public static bool Shown(string name) => GameObject.Find(name) != null;

	public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;

	public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	public static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

	public static void NoErrors() => Assert.True(Errors.ToString() == "", Errors.ToString());
}
