using UnityEngine;

public class ShieldCollision : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter2D(Collision2D col){
		if (col.gameObject.tag == "projectile") {
			Destroy(col.gameObject);
			Destroy (gameObject);
            GunLogic.shots--;
		}
	}
}
