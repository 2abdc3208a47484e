/*
 * Runs a forcefield that absorbs projectiles. Each hit costs one of three points, tints the
 * sprite, blows the projectile up and lowers GunLogic.shots. StartTimeWarp shrinks the field over
 * a duration, after which DestroyForcefield clears the warp and restores the stage.
 */
using UnityEngine;
using System.Linq;

public class ForcefieldLogic : MonoBehaviour {
	/// <summary>
	/// This is shared by all instances, so one warp blocks StartTimeWarp on any field until it
	/// ends.
	/// </summary>
	public static bool timeWarp = false;
	private int hitPoints = 3;
	private float shrinkSpeed = 1.0f;
	private float shrinkStart;
	private float scaleReductionRate;

	void Start () {
	
	}
	
	void Update () {
		if(timeWarp){
			Vector3 scale = gameObject.transform.localScale;
			if(Time.time - shrinkStart > shrinkSpeed){
				// Destroy is deferred, so this frame's shrink still runs.
				DestroyForcefield();
			}
			float change = Time.deltaTime * scaleReductionRate;
			Vector3 incriment = new Vector3(change, change, 0);
			Vector3 newScale = scale - incriment;
			gameObject.transform.localScale = newScale;
		}
	}

	public void DestroyForcefield(){
		timeWarp = false;
		GameObject.Find("GameBoard").GetComponent<GameLogic>().RestoreStage();
		Destroy(gameObject);
	}

	public void StartTimeWarp(){
		// Slow down
		if(!timeWarp){
			GameObject[] effectedObjects = GameObject.FindGameObjectsWithTag("projectile");
			DestructionManager.perfectTarget = effectedObjects.Where(o => o.GetComponent<Renderer>().isVisible).Count();
			// With five projectiles, 1.0 becomes 2.0 seconds.
			shrinkSpeed += (effectedObjects.Length * 0.2f);
			timeWarp = true;
			shrinkStart = Time.time;
		
			// The x scale reaches zero when the duration ends. For example, a scale of 2 over 2
			// seconds shrinks by 1 per second.
			scaleReductionRate = gameObject.transform.localScale.x / shrinkSpeed;
		}
	}


	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "projectile") {
			hitPoints--;
			col.gameObject.GetComponent<BaseProjectileLogic>().BlowUp();
			GunLogic.shots--;
			if(hitPoints == 2){
				gameObject.GetComponent<SpriteRenderer>().color = new Color(1,0,0.64f);
			}
			else if(hitPoints == 1){
				gameObject.GetComponent<SpriteRenderer>().color = Color.red;
			}
			if(hitPoints == 0){
				DestroyForcefield();
			
			}
		}
	
	}

	public void RestoreHP(){
		hitPoints = 3;
		gameObject.GetComponent<SpriteRenderer>().color = Color.white;
	}

}
