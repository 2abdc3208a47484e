/*
 * Drives the enemy gun. Each unpaused frame it advances the shared game clock and lets
 * ManageDifficulty move DestructionManager.mode on by elapsed time. It fires a projectile once the
 * shot interval has passed and slides the gun left and right. CreateProjectile builds every
 * projectile from scratch and is also used by ProjectileLogicBig for its fragments. Callers add to
 * the static shots count, and projectile scripts and ShieldCollision subtract from it when a shot
 * leaves play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GunLogic : MonoBehaviour {
	bool right = true;
	float gunSpeed = 3.0f;
	/// <summary>
	/// Count of gun projectiles taken to be in play; new shots are fired only while it is below 13.
	/// </summary>
	public static int shots;

	// Use this for initialization
	void Start () {
	}
	/// <summary>
	/// Time.time of the last shot; the gap since then is compared with the shot interval.
	/// </summary>
	public static float time = 0;

	// Update is called once per frame
	void Update () {
        if (!DestructionManager.gameOver && !DestructionManager.gamePaused && !DestructionManager.titleScreen)
        {

            DestructionManager.gameTime += Time.deltaTime;
            ManageDifficulty();
            if (DestructionManager.mode == 5)
            {
                // Mode 5 draws a fresh interval every frame, so the wait before a shot keeps being
                // re-rolled until one fires.
                DestructionManager.shotInterval = Random.Range(0.7f, 1.5f);
            }

            float shotTime = DestructionManager.shotInterval;

            bool bigProjectile = false;
            bool twinShot = false;
            if(Time.time - time > shotTime && shots < 13 && !ForcefieldLogic.timeWarp)
            {
                time = Time.time;
                if(DestructionManager.mode == 3)
                {
                    twinShot = true;
                }
                if (DestructionManager.mode == 4)
                {
                    bigProjectile = true;
                }
                if (DestructionManager.mode == 5)
                {
                    // Integer Range(0, 30) yields 0 to 29: 11 values give a twin shot, 10 give a
                    // big one and the other 9 a plain shot.
                    int rand = Random.Range(0, 30);
                    if (rand <= 10)
                    {
                        twinShot = true;
                    }
                    else if(rand > 10 && rand <= 20)
                    {
                        bigProjectile = true;
                    }
                }

                // Angles are degrees clockwise from up, so 150 to 210 keeps shots within 30
                // degrees of straight down.
                GameObject shot = CreateProjectile(gameObject.transform.position, Random.Range(150f, 210f), bigProjectile);
                shots++;
                // DestructionManager.shots stops at 25, and ProjectileLogic uses it to raise new
                // shot speed, so the speed-up stops there too.
                if (DestructionManager.shots < 25)
                {
                    DestructionManager.shots++;
                }
                ManageDifficulty();

                if (twinShot)
                {
                    // The twin is a clone placed at the mirrored x. It keeps the original's angle
                    // and script values and counts as a shot of its own.
                    Vector3 pos = shot.transform.position;
                    pos.x = -1 * pos.x;
                    Instantiate(shot, pos, Quaternion.identity);
                    shots++;
                }
                
            }
            // dir is taken before the bounds checks, so a reversal past x = 2 takes effect on the
            // next frame.
            float dir = right ? 1 : -1;
            

            if(gameObject.transform.position.x > 2.0)
            {
                right = false;
            }
            if(gameObject.transform.position.x < -2.0)
            {
                right = true;
            }

            Vector3 add = new Vector3(dir * Time.deltaTime * gunSpeed, 0, 0);

            gameObject.transform.position += add;
        }
	}

    public static GameObject CreateProjectile(Vector3 startLocation, float angle, bool big = false, bool init = true)
    {
        GameObject newObj = new GameObject("projectile" + Time.time.ToString());
        SpriteRenderer renderer = newObj.AddComponent<SpriteRenderer>();
        string path = "Sprites/projectile";
        Sprite newSprite = Resources.Load(path  , typeof(Sprite)) as Sprite;
        renderer.sprite = newSprite;

        // The sprite is assigned first so the polygon collider can take its outline from it.
        newObj.AddComponent<PolygonCollider2D>();

        Rigidbody2D body = newObj.AddComponent<Rigidbody2D>();
        // With no gravity, the projectile moves only through its script's Update.
        body.gravityScale = 0;
        body.mass = 0;

        newObj.transform.position = startLocation;
        newObj.tag = "projectile";
        

        if(big)
        {
            ProjectileLogicBig projectileScript = newObj.AddComponent<ProjectileLogicBig>();
            projectileScript.angle = 180.0f;

            projectileScript.timeStamp = Time.time;
        }
        else
        {
            // Only plain projectiles get the caller's angle and init flag; big ones always head
            // straight down at 180 degrees.
            ProjectileLogic projectileScript = newObj.AddComponent<ProjectileLogic>();
            projectileScript.angle = angle;

            projectileScript.timeStamp = Time.time;
            projectileScript.init = init;
        }
        // Bounds are read while scale is still 1, so this is the sprite's native height. The scale
        // makes that height 7% of cameraScale: cameraScale 5 and height 0.5 give scale 0.7. Big
        // shots are doubled.
        float diameter = renderer.bounds.size.y;
        float scale =  DestructionManager.cameraScale * 0.07f / diameter;
        if(big)
        {
            scale *= 2.0f;
        }
        newObj.transform.localScale = new Vector3(scale, scale, 1);
        return newObj;
    }

    /// <summary>
    /// Moves through the modes by gameTime: 0 to 1 after 15 s, 1 to 2 after 30, 2 to 3 after 45 and
    /// 3 to 4 after 60. Each step from mode 2 on also sets a new shot interval.
    /// </summary>
    static void ManageDifficulty()
    {

        if (DestructionManager.mode == 0 && DestructionManager.gameTime > 15.0)
        {
            DestructionManager.mode = 1;
        }
        if (DestructionManager.mode == 1 && DestructionManager.gameTime > 30)
        {
            DestructionManager.mode = 2;
            DestructionManager.shotInterval = 0.6f;
        }
        if (DestructionManager.mode == 2 && DestructionManager.gameTime > 45)
        {
            DestructionManager.mode = 3;
            DestructionManager.shotInterval = 0.8f;
        }
        if (DestructionManager.mode == 3 && DestructionManager.gameTime > 60)
        {
            DestructionManager.mode = 4;
            DestructionManager.shotInterval = 1.5f;
        }
        if (DestructionManager.mode == 4 && DestructionManager.gameTime > 75)
        {
            // Before leaving mode 4, projectiles that no camera currently renders are destroyed
            // and taken off the count.
            IEnumerable<GameObject> offscreen = from o in GameObject.FindGameObjectsWithTag("projectile")
                             where o.GetComponent<Renderer>().isVisible == false
                             select o;
            foreach (GameObject o in offscreen)
            {
                Destroy(o);
                shots--;
            }
            // Integer range 0 to 9, so values 0 to 3 give a 4 in 10 chance of mode 5. Otherwise
            // play returns to mode 1 with the clock at 30, which passes the mode 1 check on the
            // next frame.
            if (Random.Range(0, 10) <= 3)
            {
                DestructionManager.mode = 5;
            }
            else
            {
                DestructionManager.mode = 1;
                DestructionManager.gameTime = 30;
            }
        }
        // Mode 5 runs until gameTime passes 100, then the cycle restarts from mode 1 at 30
        // seconds.
        if (DestructionManager.mode == 5 && DestructionManager.gameTime > 100)
        {
            DestructionManager.mode = 1;
            DestructionManager.gameTime = 30;
        }
    }

}
