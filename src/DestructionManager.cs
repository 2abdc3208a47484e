/*
 * Holds game-wide state in static fields: screen and pause flags, timing and shot tuning, scores,
 * shared object references and GUI sizing. The font sizes and skin are computed or loaded on first
 * read and then cached.
 */
using UnityEngine;

public class DestructionManager : MonoBehaviour {

	#region Const Variables
	public static int cameraScale = 5;
	public static bool titleScreen = true;
	public static bool gameOver = false;
	public static bool gamePaused = false;
	public static float buttonWidth;
	public static float buttonHeight;
	public static float gameTime = 0.0f;

	public static float shotInterval = 1.0f;
	public static float shotSpeedIncrement = 0.1f;
	public static float comboThreshold = 0.6f;

	public static float referenceHeight = 850;
	public static float referenceArtHeight = 1920;
	public static float referenceArtMod = 0.44f;

	public static string hiScorePrefabKey = "record";
	#endregion

	public static Vector3 center;
	public static Vector3 coreOffset;
	public static int score;
	public static int hiScore;
	public static int perfectScore = 0;
	public static int perfectTarget = 0;
	public static GameObject button;
	public static GameObject combo;
	public static GameObject comboTime;
	public static GameObject perfect;
	public static GameObject pause;
	public static GameObject forceField;
	public static GameObject core;
	public static Camera mainCamera;
	public static GameObject menuCamera;

	public static int shots = 0;
	private static int guiFontSize0 = 0;
	private static int guiFontSize1 = 0;
	public static int mode = 0;

	static GUISkin mySkin;
	/// <summary>
	/// The skin is loaded from Resources on first read. Setting it to null makes the next read load
	/// it again.
	/// </summary>
	public static GUISkin MySkin {
		get {
			if (mySkin == null) {
				mySkin = Resources.Load<GUISkin> ("gameSkin");
			}
			return mySkin;
		}
		set {
			mySkin = value;
		}
	}
	public static int GuiFontSize1 {
		get {
			if (guiFontSize1 == 0) {
				int fontSize = 40;

				// Screen.height is an int, but referenceHeight is a float, so this is float
				// division.
				float mod = Screen.height / referenceHeight;

				// For a 1700-pixel-high screen, the scale is 2, so the size is 80. A result of 0
				// counts as uncomputed, so it is recomputed on each read.
				guiFontSize1 = (int)(fontSize * mod);
			}
			return guiFontSize1;
		}
	}

	public static int GuiFontSize0 {
		get {
			if (guiFontSize0 == 0) {
				int fontSize = 18;

				float mod = Screen.height / referenceHeight;

					guiFontSize0 = (int)(fontSize * mod);
					// For a 600-pixel-high screen, the scale is about 0.706. 18 times that
					// truncates to 12, then this step raises it to 13.
					if(mod < 0.75f){
						guiFontSize0++;
					}
			}
			return guiFontSize0;
		}
	}

	void Start () {
	
	}
	
	void Update () {

	
	}
}
