using UnityEngine;

/// <summary>
/// Used to scale text font size based on screen size, avoiding problems with several Android device.
/// </summary>
public class UIFontResize : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(gameObject.GetComponentInParent<UnityEngine.UI.Button>()!=null) gameObject.GetComponent<UnityEngine.UI.Text>().fontSize = DestructionManager.GuiFontSize0;
		else gameObject.GetComponent<UnityEngine.UI.Text>().fontSize = DestructionManager.GuiFontSize1;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
