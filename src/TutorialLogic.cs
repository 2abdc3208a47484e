using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
/// <summary>
/// Handler different states of the tutorial
/// </summary>
public class TutorialLogic : MonoBehaviour {
	GameObject[,] shields;
	public Vector3 menuCameraCenter;
	public GameObject combo; //Combo object holder
	public GameObject comboTime; // Combo time object holder
	public GameObject perfect;//Perfect object holder
	public GameObject tutorialText; // Text object holder
	public GameObject tutorialCanvas; // Tutorial Canvas object holder
	public Text Score;
	public GameObject backgroundBW; //Background holder
	public Material spriteMaterial; //Sprite material holder
	public Shader spriteBWShader; // Shader holder
	public GameObject canvas; // standard canvas holder
	int size=20;
	float shieldSpeed=15.0f;
	bool rotation;
	int fireballStage;
	int fireballCount;
	int tutorialStage;
	GameObject fireball;
	float timeHolder;
	int score;

	void Start () {
	
	}
	/// <summary>
	/// Initialize the tutorial, defaultying to its first stage
	/// </summary>
	public void BeginTutorial()
	{
		comboTime.SetActive (false);
		combo.SetActive (false);
		perfect.SetActive (false);
		tutorialCanvas.SetActive (true);
		UpdateSceen (tutorialStage = 0);
		rotation = false;
		score =0;
	}
	/// <summary>
	/// Destroy all remaining shields, used at the end or when some specific tutorial stage is required.
	/// </summary>
	void DestroyShields()
	{
		foreach (GameObject cloud in GameObject.FindGameObjectsWithTag("shield"))
			Destroy(cloud);
	}
	/// <summary>
	/// Update tutorial based on which stage the player is
	/// </summary>
	/// <param name="stage">Stage.</param>
	void UpdateSceen(int stage)
	{
			Vector3 fireballPos = new Vector3(0,4.8f,0);
			SetTutorialText (stage);
			switch (stage) {
		case 1://First stage, destroy all remaining shields if any
				rotation=false;
				if(shields!=null){
					DestroyShields ();
					shields=null;
				}
				break;
		case 2://Second stage, rotate shields, destroy remaining fireball if any
				if(shields==null)  shields = GetComponent<GameLogic> ().LoadShields (size);
				rotation=true;
				fireballStage=0;
				if(fireball!=null)
					Destroy(fireball);
				break;
		case 3://Third stage, create a first fireball, shows the first score
				if(fireball==null) fireball = GunLogic.CreateProjectile (fireballPos, 100.0f);
				fireballStage=1;
				fireballCount=0;
				score=0;
				Score.text=score.ToString();
				break;
		case 4://Forth stage create fireball, allow player to intercat with fireballs
				if(fireball==null) fireball = GunLogic.CreateProjectile (fireballPos, 100.0f);
				fireballStage=2;
				combo.SetActive(false);
				break;
		case 5://Fifth and sixth stage, allow fireball destruction again and show the first combo~
		case 6:
			fireballStage=0;
			fireballCount=0;
			combo.SetActive(true);
			combo.GetComponent<Text>().text="<i>Combo x 3</i>";
			timeHolder=0;
				break;
		case 7://Stage 7 shows before combo, no longer allow user to interact with fireballs
				combo.SetActive(true);
				combo.GetComponent<Text> ().text = "<i>Combo x 7</i>";
				if(DestructionManager.forceField!=null)
					Destroy(DestructionManager.forceField);
			break;
		case 8://Forcefield sample, combo is now permanently disabled
				combo.SetActive(false);
				GetComponent<GameLogic>().CreateForcefield();//Forcefield creation
			break;
		case 10://Tell player to destroy the forcefield
				GetComponent<GameLogic>().CreateForcefield();//Forcefield creation
			break;
		case 15://Final stage , exit tutorial
				ReturnToMainMenu();
			break;
		}
	}
	/// <summary>
	/// Update tutorial text based on stage player is in
	/// </summary>
	/// <param name="stage">Stage.</param> The current stage
	void SetTutorialText(int stage)
	{
		string txt="Welcome to Implosion.\nThis short tutorial will help you understand the rules of the game. Tap the screen to proceed";
		switch (stage) {
		case 0:
			break;
		case 1:
			txt="The goal of the game is to protect your floating town for as long as you can, from falling fireballs. You can see the town at the bottom of the screen";
			break;
		case 2:
			txt="To help you in this task are magical clouds that circle around your town. But be wary, their magic isn't very strong. One hit and a cloud vanishes";
			break;
		case 3:
			txt="This is a fireball. It will bounce from the edges of the screen and from other fireballs until it hits a cloud or the town.";
			break;
		case 4:
			txt="You can destroy fireballs simply taping them. Destroy 3 to move forward";
			break;
		case 5:
			txt="Well done!\nYou probably noticed the combo counter. Destroying several fireballs in quick succession builds up your combo counter.";
			break;
		case 6:
			txt="That shrinking bar under the combo counter is the time you have to destroy another fireball and keep your counter going.";
			break;
		case 7:
			txt="A high combo count not only increases your score but can also generate a forcefield that can protect your town";
			break;
		case 8:
			txt="At the beginning a combo of 7 will instantly generate a forcefield, however each one after that will require a higher combo to generate";
			break;
		case 9:
			txt="A forcefield can take 3 fireball hit before breaking. However you can sacrifice it at any time by tapping it, in order to cast a Time Warp spell";
			break;
		case 10:
			txt="Try doing it now.";
			break;
		case 11:
			txt="The Time Warp is a powerful spell slows down time to give you some extra time to destroy oncoming fireballs";
			break;
		case 12:
			txt="If you managed to destroy all visible fireballs during the Time Warp all of the destroyed magic clouds will be restored.";
			break;
		case 13:
			txt="Finally you can choose Slow Mode in the main menu. In Slow Mode the fireballs will gain speed at a lower rate, this is advised if you play the game on a Tablet or with one hand.";
			break;
		default:
			txt = "Good luck";
			break;
		}
		tutorialText.GetComponent<Text> ().text = txt;
	}
	/// <summary>
	/// Return to main menu when tutorial is over or player wants to quit it
	/// </summary>
	public void ReturnToMainMenu()
	{
		DestroyShields ();
		rotation = false;
		shields = null;
		DestructionManager.gamePaused = false;
		DestructionManager.gameOver = false;
		GameObject.Find ("GameBoard").GetComponent<TutorialLogic> ().enabled=false;
		tutorialCanvas.SetActive (false);
		DestructionManager.menuCamera.GetComponent<Camera> ().enabled = true;
		DestructionManager.menuCamera.GetComponent<MenuLogic> ().menu = true;
		DestructionManager.mainCamera.enabled = false;
		StartCoroutine(LerpToPosition(1.2f,menuCameraCenter,true));
		canvas.SetActive (true);
		GameObject.Find ("GameBoard").GetComponent<GameLogic> ().enabled = true;
		Ads.Banner.Show ();
	}
	/// <summary>
	/// Lerp the camera to a new position
	/// </summary>
	/// <returns>The to position.</returns>
	/// <param name="lerpSpeed">Lerp speed.</param> How slowly/fast it should go (low value = fast)
	/// <param name="newPosition">New position.</param> new Camera position
	/// <param name="useRelativeSpeed">If true makes Time.DeltaTime irrelevant</param> 
	IEnumerator LerpToPosition( float lerpSpeed, Vector3 newPosition, bool useRelativeSpeed=false)
	{
		float t = 0;
		Vector3 startingPos =DestructionManager.menuCamera.transform.position;
		while(t<1) {
			t += Time.deltaTime * (Time.timeScale/lerpSpeed);
			DestructionManager.menuCamera.transform.position = Vector3.Lerp (startingPos, newPosition, t);
			if(DestructionManager.menuCamera.GetComponent<Camera>().orthographicSize>2.0f)
				DestructionManager.menuCamera.GetComponent<Camera>().orthographicSize-=t*0.1f;
			yield return 0;
		}
		DestructionManager.menuCamera.transform.GetChild (0).gameObject.SetActive (true);
	}
	/// <summary>
	/// In certain tutorial stages, some destruction cloud will be created by unseen fireballs,
	/// This will give a combo to the player and such must be avoided.
	/// </summary>
	void Update () {
		if(tutorialStage==11)
				{
					if(timeHolder>0.4f)
					{
						timeHolder=0;
						if(GameObject.FindGameObjectsWithTag("projectile").Length>0)
						{
							GameObject.FindGameObjectsWithTag("projectile")[0].GetComponent<BaseProjectileLogic>().BlowUp();
						}
					}
					timeHolder+=Time.deltaTime;
		}
		if(Input.GetMouseButtonDown(0))
		{
			if(fireballStage<2)
			{
				if(tutorialStage==10)
				{
					Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					Collider2D[] cl = Physics2D.OverlapCircleAll(mousePos ,0.4f);
					if(cl.Length>0)
					{
						foreach(Collider2D c in cl)
						{
							if(c.gameObject.name=="ForceField")
							{
								timeHolder=0;
								Vector3 v = new Vector3(0,4.0f,0);
								Vector3 v2 = new Vector3(1.5f,3.8f,0);
								Vector3 v3 = new Vector3(-2.0f,3.0f,0);
								GunLogic.CreateProjectile(v,130);
								GunLogic.CreateProjectile(v2,240);
								GunLogic.CreateProjectile(v3,180);
								DestructionManager.forceField.GetComponent<ForcefieldLogic>().StartTimeWarp();

								spriteMaterial.shader = spriteBWShader;
								backgroundBW.GetComponent<SpriteRenderer>().sortingOrder=-9;

								tutorialStage++;
								UpdateSceen(tutorialStage);
								break;
							}
						}
					}
				}else if(!ForcefieldLogic.timeWarp)
				{
					tutorialStage++;
					UpdateSceen(tutorialStage);
				}
			}else
			{
				Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D[] cl = Physics2D.OverlapCircleAll(mousePos ,0.4f);
				if(cl.Length>0)
				{
					foreach(Collider2D c in cl)
					{
						if(c.gameObject.tag=="projectile")
						{
							fireballCount++;
							c.gameObject.GetComponent<BaseProjectileLogic>().BlowUp();
							Score.text=(score+=10).ToString();
							if(fireballCount>1)
							{
								comboTime.GetComponent<ShrinkingAnim>().StartAnim();
								combo.SetActive (true);
								comboTime.SetActive (true);
								combo.GetComponent<Text>().color = new Color(1,0.09f,0.73f);
								combo.GetComponent<Text> ().text = "<i>Combo x" +fireballCount.ToString()+ "</i>";
							}
							if(fireballCount<3)
							{
								Vector3 fireballPos = new Vector3(0,4.8f,0);
								fireball = GunLogic.CreateProjectile (fireballPos, 100.0f);
							}else
							{
								UpdateSceen(tutorialStage+=1);
							}
						}
					}
				}
			}
		}
		if(tutorialStage==6)
		{
			timeHolder+=Time.deltaTime;
			if(timeHolder>=1.0f)
			{
				timeHolder=0;
				comboTime.SetActive(true);
				comboTime.GetComponent<ShrinkingAnim>().StartAnim();
			}
		}
		if(fireballStage>0 && fireball!=null)
		{
			if(fireball.transform.position.y<-1.65f)
			{
				fireball.GetComponent<BaseProjectileLogic>().BlowUp();
				Vector3 fireballPos = new Vector3(0,4.8f,0);
				fireball = GunLogic.CreateProjectile (fireballPos, 100.0f);
			}

		}
		if(rotation)
		{
			for(int i=0;i<3;i++)
			{
				for(int j=0;j<size;j++)
				{
					if(shields[i,j]!=null)
					{
						GameObject temp = shields[i,j];
						Vector3 currentAxis = ((i%2==0)?Vector3.forward:Vector3.back);
						if(ForcefieldLogic.timeWarp)
							temp.transform.RotateAround (DestructionManager.center, currentAxis, Time.deltaTime * shieldSpeed*0.1f);
						else
							temp.transform.RotateAround (DestructionManager.center, currentAxis, Time.deltaTime * shieldSpeed);
						
						temp.transform.eulerAngles = Vector3.zero;
					}
				}
			}	
		}
		//Go back one stage, or return to the main menu from the first one
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(tutorialStage==0)
			{
				ReturnToMainMenu();
			}else
			{
				UpdateSceen(tutorialStage-=1);
			}
		}
	}
}
