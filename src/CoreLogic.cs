/*
 * Bobs the object up and down around DestructionManager.center plus coreOffset during play, and
 * ends the game when a projectile hits it while no force field is up. The hit sets the shared
 * gameOver flag, which also stops the bobbing, then a coroutine spawns explosions before showing
 * the restart button and destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CoreLogic : MonoBehaviour 
{
	private bool up = true;
	
	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.tag == "projectile")
		{
			if(DestructionManager.forceField == null)
			{
				DestructionManager.gameOver = true;
				BlowUp();
				Ads.Banner.Show();
				if(DestructionManager.score > DestructionManager.hiScore)
				{
					DestructionManager.hiScore = DestructionManager.score;
					PlayerPrefs.SetInt(DestructionManager.hiScorePrefabKey, DestructionManager.hiScore);
					GameObject.Find("HiScoreUI").GetComponent<Text>().text = "HI: " + DestructionManager.hiScore.ToString();			
				}
			}
		}
	}
	
	public void BlowUp()
	{
		StartCoroutine(Die());
	}
	
	IEnumerator Die()
	{
		// Pauses 0.3 s after every fourth explosion (i = 3, 7, 11), so with the one after the loop
		// this gives 13 explosions over about 1.2 s.
		for(int i = 0; i < 12; i++)
		{
			AddExplosionPoint();
			
			if(i % 4 == 3)
			{
				yield return new WaitForSeconds(0.3f);
			}
		}
		AddExplosionPoint();
		yield return new WaitForSeconds(0.3f);
		DestructionManager.button.SetActive(true);
		Destroy(gameObject);
	}
	
	void AddExplosionPoint()
	{
		RuntimeAnimatorController ani = Resources.Load("Animations/explosionControler", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
        GameObject explosion = new GameObject();
        Vector3 pos;
        pos = new Vector3();
        pos.x = Random.Range(-1.0f, 1.0f);
        pos.y = Random.Range(-1.0f, 1.0f);
        // Parenting makes the random offset relative to this object, within one unit of it, and
        // destroys the explosions along with it.
        explosion.transform.parent = gameObject.transform;
        explosion.transform.localPosition = pos;
        SpriteRenderer sRend = explosion.AddComponent<SpriteRenderer>();
        sRend.sprite = null;
        sRend.sortingOrder = 5;
        Animator anim = explosion.AddComponent<Animator>();
        anim.runtimeAnimatorController = ani;
        anim.Play("explosion");
        anim.speed = 0.8f;
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!DestructionManager.gameOver && !DestructionManager.gamePaused && !ForcefieldLogic.timeWarp)
		{
			// Direction is read before the bounds checks, so a flip only takes effect on the next
			// frame; the band is uneven, turning 0.01 above and 0.07 below the target height.
			float dir = up ? 1.0f : -1.0f;
			float dist = 0.01f;
			if(gameObject.transform.position.y > (DestructionManager.center+DestructionManager.coreOffset).y + dist)
			{
				up = false;
			}
			
			if(gameObject.transform.position.y < (DestructionManager.center+DestructionManager.coreOffset).y - 0.07f)
			{
				up = true;
			}
			
			Vector3 move = new Vector3(0.0f, dir*Time.deltaTime*0.08f,0);
			gameObject.transform.position += move;
		}
	}
}
