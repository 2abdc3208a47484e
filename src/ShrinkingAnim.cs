/*
 * Shrinks an object's width to nothing over the combo threshold time, then hides it and turns the
 * combo text back to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShrinkingAnim : MonoBehaviour {

    private float shrinkStart;

    /// <summary>
    /// Read once when the component is created, so later changes to comboThreshold are not picked
    /// up.
    /// </summary>
    private float shrinkSpeed = DestructionManager.comboThreshold;
    private float scaleReductionRate;

    public bool active;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

        if(active)
        {
            Vector3 currentScale = gameObject.transform.localScale;
            if (Time.time - shrinkStart > shrinkSpeed)
            {
                gameObject.SetActive(false);
                active = false;
                DestructionManager.combo.GetComponent<Text>().color = Color.white;
            }
            else
            {
                float diff = Time.deltaTime * scaleReductionRate;
                Vector3 reduction = new Vector3(diff, 0, 0);
                Vector3 newScale = currentScale - reduction;
                gameObject.transform.localScale = newScale;
            }
        }
    }

    public void StartAnim()
    {
        active = true;
        gameObject.transform.localScale = new Vector3(1, 1, 0);
        shrinkStart = Time.time;
        // Starting from x = 1, the rate is 1 / shrinkSpeed, so the width reaches about zero as
        // time runs out: a 2 s threshold shrinks by 0.5 a second.
        scaleReductionRate = gameObject.transform.localScale.x / shrinkSpeed;
    }
}
