/*
 * Does what the game's scene file and Unity's player would do: builds the scene's objects in code,
 * with the names, fields and button wiring that the scripts expect, and reads the screen back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
	public readonly List<Text> Texts = new List<Text>();
	public readonly Dictionary<string, (GameObject button, Action onClick)> Buttons = new Dictionary<string, (GameObject, Action)>();
	public Camera MainCamera;

	// Loads an empty world with the records in prefsFile (none if null) and builds the scene in it.
	public static Scene Load(string prefsFile)
	{
		Engine.LoadWorld(prefsFile);
		var scene = new Scene();
		scene.Build();
		return scene;
	}

	void Build()
	{
		var mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
		mainCamera.transform.position = new Vector3(0, 0, -10);
		MainCamera = mainCamera.AddComponent<Camera>();
		MainCamera.orthographicSize = 5;

		var menuCamera = new GameObject("Menu Camera");
		menuCamera.transform.position = new Vector3(0, -3, -10);
		menuCamera.AddComponent<Camera>().orthographicSize = 2;
		var menu = menuCamera.AddComponent<MenuLogic>();
		menu.cameraCenter = new Vector3(0, 0, -10);

		var board = new GameObject("GameBoard");
		var game = board.AddComponent<GameLogic>();
		var tutorial = board.AddComponent<TutorialLogic>();
		tutorial.enabled = false;
		board.AddComponent<DestructionManager>();
		board.AddComponent<Ads>();
		var menuPanel = Child("MenuPanel", menuCamera);
		AddButton("TutorialButton", "Tutorial", menuPanel, menu.OnClickT);
		AddButton("SlowButton", "Slow Mode", menuPanel, game.ChangeDifficulty);

		game.background = Background("Background", -10);
		game.backgroundBW = Background("BackgroundBW", -11);

		new GameObject("Gun").AddComponent<GunLogic>().transform.position = new Vector3(0, 4.8f, 0);
		Wall("LeftCollider", new Vector3(-4, 0, 0), new Vector2(2.2f, 10));
		Wall("RightCollider", new Vector3(4, 0, 0), new Vector2(2.2f, 10));
		Wall("BoardTop", new Vector3(0, 5, 0), new Vector2(10, 1));

		var canvas = new GameObject("Canvas");
		AddText("ScoreUI", "0", canvas);
		AddText("HiScoreUI", "HI: 0", canvas);
		AddButton("GoButton", "Play", canvas, menu.OnClick);
		AddText("Combo", "", canvas);
		Child("ComboTime", canvas).AddComponent<ShrinkingAnim>();
		AddText("Perfect", "Perfect!", canvas);
		AddText("Pause", "Paused", canvas);
		menu.canvas = canvas;

		var tutorialCanvas = new GameObject("TutorialCanvas");
		tutorial.tutorialText = AddText("TutorialText", "", tutorialCanvas).gameObject;
		tutorial.Score = AddText("TutorialScore", "0", tutorialCanvas);
		tutorial.combo = AddText("TutorialCombo", "", tutorialCanvas).gameObject;
		tutorial.comboTime = Child("TutorialComboTime", tutorialCanvas);
		tutorial.comboTime.AddComponent<ShrinkingAnim>();
		tutorial.perfect = AddText("TutorialPerfect", "Perfect!", tutorialCanvas).gameObject;
		AddButton("BackButton", "Back", tutorialCanvas, tutorial.ReturnToMainMenu);
		tutorialCanvas.SetActive(false);

		tutorial.tutorialCanvas = tutorialCanvas;
		tutorial.canvas = canvas;
		tutorial.backgroundBW = game.backgroundBW;
		tutorial.menuCameraCenter = new Vector3(0, -3, -10);
		tutorial.spriteMaterial = Resources.Load("SpriteMaterial", typeof(Material)) as Material;
		tutorial.spriteBWShader = Shader.Find("Custom/BWShader");
	}

	static GameObject Child(string name, GameObject parent)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	static GameObject Background(string name, int sortingOrder)
	{
		var background = new GameObject(name).AddComponent<SpriteRenderer>();
		background.sprite = Resources.Load("Sprites/" + name, typeof(Sprite)) as Sprite;
		background.sortingOrder = sortingOrder;
		return background.gameObject;
	}

	static void Wall(string name, Vector3 position, Vector2 size)
	{
		var wall = new GameObject(name);
		wall.transform.position = position;
		wall.AddComponent<BoxCollider2D>().size = size;
		wall.AddComponent<BoardCollision>();
	}

	Text AddText(string name, string text, GameObject parent)
	{
		var label = Child(name, parent).AddComponent<Text>();
		label.text = text;
		label.gameObject.AddComponent<UIFontResize>();
		Texts.Add(label);
		return label;
	}

	void AddButton(string name, string label, GameObject parent, Action onClick)
	{
		var button = Child(name, parent);
		button.AddComponent<Button>();
		AddText(name + "Text", label, button);
		Buttons[name] = (button, onClick);
	}

	// Shown: live and active in the hierarchy, which is what GameObject.Find sees.
	public static bool Shown(GameObject obj) => GameObject.Find(obj.name) == obj;

	// Clicks a button that is shown; false if there is none by that name.
	public bool Click(string name)
	{
		if (!Buttons.TryGetValue(name, out var button) || !Shown(button.button))
			return false;
		button.onClick();
		return true;
	}

	// A world point in screen pixels, as the main camera maps it.
	public Vector2 ToScreen(Vector3 world)
	{
		float pixelsPerUnit = Screen.height / (2 * MainCamera.orthographicSize);
		var camera = MainCamera.transform.position;
		return new Vector2(Screen.width / 2f + (world.x - camera.x) * pixelsPerUnit, Screen.height / 2f + (world.y - camera.y) * pixelsPerUnit);
	}

	public string Screenshot()
	{
		var lines = Texts.Where(t => Shown(t.gameObject)).Select(t => t.gameObject.name + ": " + t.text).ToList();
		if (DestructionManager.core != null)
			lines.Add("core at " + Pixels(DestructionManager.core));
		if (DestructionManager.forceField != null)
			lines.Add("forcefield at " + Pixels(DestructionManager.forceField));
		foreach (var fireball in GameObject.FindGameObjectsWithTag("projectile"))
			lines.Add((fireball.GetComponent<ProjectileLogicBig>() != null ? "big fireball at " : "fireball at ") + Pixels(fireball));
		lines.Add("clouds: " + GameObject.FindGameObjectsWithTag("shield").Length);
		lines.Add("banner: " + (Ads.Banner.IsShown ? "shown" : "hidden"));
		return string.Join(Environment.NewLine, lines);
	}

	string Pixels(GameObject obj)
	{
		var point = ToScreen(obj.transform.position);
		return Math.Round(point.x) + " " + Math.Round(point.y);
	}
}
