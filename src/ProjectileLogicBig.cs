/*
 * Moves a big projectile like the normal one, but with a starting speed of 1 and a wider
 * off-screen margin. When blown up it splits into two plain fragments in a mirrored V, then plays
 * the explosion. Its collision code bounces under the same init rule, but it weights the speed
 * exchange differently.
 */
using UnityEngine;
using System.Collections;

public class ProjectileLogicBig : BaseProjectileLogic {

	// Use this for initialization
	void Start () {
		speed = 1;
	}
	
	// Update is called once per frame
	void Update () {
        if (!DestructionManager.gameOver && !DestructionManager.gamePaused && !destroyed)
        {
            float dist = Time.deltaTime * speed;
            if (ForcefieldLogic.timeWarp)
            {
                dist *= 0.1f;
            }
            Vector3 location = gameObject.transform.position;
            Vector3 change = new Vector3(dist * Mathf.Sin(angle * Mathf.PI / 180.0f), dist * Mathf.Cos(angle * Mathf.PI / 180.0f), 0);

            location += change;
            gameObject.transform.position = location;
            // It is removed once it is more than 1 unit beyond cameraScale on either axis, which
            // frees a GunLogic.shots slot.
            if (Mathf.Abs(location.x) > DestructionManager.cameraScale + 1 || Mathf.Abs(location.y) > DestructionManager.cameraScale + 1)
            {
                GunLogic.shots--;
                Destroy(gameObject);
            }
        }
	}
	public override void BlowUp()
	{
		StartCoroutine (Die ());
	}
	IEnumerator Die()
	{
		float angle1;
		float angle2;

		// Integer range 0 to 99, so 49 values pick the first branch. In both branches angle2
		// equals 360 minus angle1, so the fragments mirror about the vertical: 45 and 315, or 135
		// and 225.
		if(Random.Range(0,100) > 50)
		{
			angle1 = Random.Range (30f, 60f);
			angle2 = 360 - angle1;
		}
		else
		{
			angle1 = Random.Range (120f, 150f);
			angle2 = angle1 + (2 * (180 - angle1));
		}

        // Fragments get init false, so they bounce off other projectiles. Width is read before the
        // sprite is cleared below, and each fragment is shifted half a width to its own side.
        GameObject shot = GunLogic.CreateProjectile(gameObject.transform.position, angle1, false, false);
        float width = gameObject.GetComponent<SpriteRenderer>().bounds.size.x;

        Vector3 offset = Vector3.zero;
        offset.x = width / 2;
        shot.transform.position += offset;

        shot = GunLogic.CreateProjectile(gameObject.transform.position, angle2, false, false);
        shot.transform.position -= offset;
        // CreateProjectile adds nothing to the shots count, so the two fragments are counted here.
        GunLogic.shots += 2;

		RuntimeAnimatorController rac = Resources.Load("Animations/explosionControler", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;


		// The teardown matches the normal projectile's, except that the scale is left unchanged.
		destroyed = true;
		gameObject.tag = "Untagged";
		gameObject.GetComponent<SpriteRenderer>().sprite = null;
		Destroy (gameObject.GetComponent<Rigidbody2D>());
		Destroy (gameObject.GetComponent<PolygonCollider2D>());

        
		Animator anim = gameObject.AddComponent<Animator>();
		anim.runtimeAnimatorController = rac;
		anim.Play("explosion");

        
		yield return new WaitForSeconds (0.3f);
		Destroy (gameObject);
        
	}
    void OnCollisionEnter2D(Collision2D col)
    {

        GameObject col2 = col.gameObject;
        if (col2.tag == "projectile")
        {
            if (
                !init
                )
            {

                Vector2 inverseNormal = col.contacts[0].normal;

                Vector2 startLocation = gameObject.transform.position;

                // Here the heading vector uses angle itself, which matches the direction of motion
                // in Update.
                Vector2 endLocation = new Vector2(startLocation.x + Mathf.Sin(angle / 360.0f * 2.0f * Mathf.PI), startLocation.y + Mathf.Cos(angle / 360.0f * 2.0f * Mathf.PI));


                Vector2 change = endLocation - startLocation;

                float incidence = Vector2.Angle(inverseNormal, change);


                float normalAngle = 360.0f * (Mathf.Atan2(inverseNormal.x, inverseNormal.y) - Mathf.Atan2(Vector2.up.x, Vector2.up.y)) / 2 / Mathf.PI;
                if (normalAngle < 0.0f)
                {
                    normalAngle += 360.0f;
                }

                float orig_angle = this.angle;
                if (normalAngle > 270.0f || normalAngle < 90.0f)
                {
                    normalAngle += 90.0f;
                    orig_angle += 90.0f;
                    if (orig_angle > 360.0f)
                    {
                        orig_angle -= 360.0f;
                    }
                }

                if (orig_angle > normalAngle)
                {
                    // The turn follows the same rule: 2 * (90 - incidence), its direction picked
                    // by comparing the heading with the normal's bearing.
                    this.angle += 2.0f * (90.0f - incidence);
                    if (this.angle > 360.0f)
                    {
                        this.angle -= 360.0f;
                    }
                }
                else
                {
                    this.angle -= 2.0f * (90.0f - incidence);
                    if (this.angle < 0.0f)
                    {
                        this.angle += 360.0f;
                    }
                }

            }
            // The same tempSpeed handoff lets each side see the other's pre-hit speed.
            bool wasTemped = (col2.GetComponent<BaseProjectileLogic>().tempSpeed > 0);

            if (!wasTemped)
            {
                tempSpeed = speed;
            }

            float otherSpeed = (wasTemped ? col2.GetComponent<BaseProjectileLogic>().tempSpeed : col2.GetComponent<BaseProjectileLogic>().speed);
            if (col2.GetComponent<ProjectileLogicBig>() != null)
            {
                // Two big projectiles meeting both settle on their average speed.
                speed = (speed + otherSpeed) / 2;
            }
            else
            {
                // A normal projectile adds a third of its speed: speed 1 hit by a shot at 3
                // becomes 2.
                speed += otherSpeed / 3;
            }
            if (wasTemped)
            {
                col2.GetComponent<BaseProjectileLogic>().tempSpeed = 0;
            }
        }

    }
}
