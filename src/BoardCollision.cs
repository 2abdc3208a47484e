/*
 * Bounces projectiles off the board. A projectile's first contact only clears its init flag when
 * it leaves. After that, every physics step it stays in contact mirrors its heading angle about
 * the contact normal.
 */
using UnityEngine;

public class BoardCollision : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnCollisionExit2D(Collision2D col)
	{
		GameObject obj = col.gameObject;
		
		BaseProjectileLogic projectile;
		projectile = obj.GetComponent<BaseProjectileLogic>();
		// A projectile does not bounce until it has left one collision, since the stay handler
		// skips it while init is true.
		if(projectile.init){
			projectile.init = false;	
		}
	}

	 void OnCollisionStay2D(Collision2D col)
	{
		GameObject obj = col.gameObject;

		BaseProjectileLogic projectile;
		projectile = obj.GetComponent<BaseProjectileLogic>();
		if(!projectile.init){
			Vector2 normal = col.contacts[0].normal;
			Vector2 objPos = obj.transform.position;
			// Angles run clockwise from straight up in degrees: x uses sine and y uses cosine.
			Vector2 endPoint = new Vector2(objPos.x + Mathf.Sin((projectile.angle / 360.0f)*2.0f*Mathf.PI), objPos.y + Mathf.Cos((projectile.angle / 360.0f)*2.0f*Mathf.PI));
			
			Vector2 direction = endPoint - objPos;
			float incidence = Vector2.Angle(normal, direction);

			// The normal is put into the same convention. For example, a normal of (0,1) gives 0.
			float normalAngle = (360.0f)*(Mathf.Atan2(normal.x, normal.y) - Mathf.Atan2(Vector2.up.x, Vector2.up.y)) / 2.0f / Mathf.PI;
			if(normalAngle < 0){
				normalAngle += 360.0f;
			}

			float toTest = projectile.angle;
			if(normalAngle > 270.0f || normalAngle < 90.0f){
				normalAngle += 90.0f;
				toTest += 90.0f;
				if(toTest > 360.0f){
					toTest -= 360.0f;
				}

			}

			// Worked example: a heading of 150 hits a floor with normal (0,1). The incidence is
			// 150, so the change is -120. toTest is 240, which is above 90, so the heading becomes
			// 30 (up and right).
			if(toTest > normalAngle){
				projectile.angle += 2 *(90.0f - incidence);
				if(projectile.angle > 360.0f){
					projectile.angle -= 360.0f;
				}
			}
			else
			{
				projectile.angle -= 2 *(90.0f - incidence);
				if(projectile.angle < 0.0f){
				projectile.angle += 360.0f;
				}
			}
		}
	}
}
