using UnityEngine;

public abstract class BaseProjectileLogic : MonoBehaviour {

	public float speed = 1.0f;
	public float angle;	// Path angle of projectile
	public float timeStamp;	// active "start" timestamp
	public float tempSpeed;
	public bool destroyed;
	public bool init = true;

	public virtual void BlowUp(){
	}

}
