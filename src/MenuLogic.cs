/*
 * Runs the title-screen camera. It shows a banner ad and quits on Escape while the menu is up. On
 * a button press it hides the menu and glides this camera to cameraCenter, then hands over to the
 * main camera while GameLogic or the tutorial starts.
 */
using UnityEngine;
using System.Collections;
using static Ads;

public class MenuLogic : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Banner.Show();
    }
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape) && menu)
		{
			Application.Quit();
		}
	}

    public void OnClick()
    {
		Banner.Hide();
		DestructionManager.menuCamera.transform.GetChild(0).gameObject.SetActive(false);
        // lerpSpeed acts as a duration: t grows by deltaTime * timeScale / 1.2, so at timeScale 1
        // the move takes about 1.2 seconds.
        StartCoroutine(LerpToPosition(1.2f, cameraCenter, true));
        GameObject.Find("GameBoard").GetComponent<GameLogic>().OnClick();
    }
    public void OnClickT()
    {
		Banner.Hide();
		DestructionManager.menuCamera.transform.GetChild(0).gameObject.SetActive(false);
		canvas.SetActive (false);
        StartCoroutine(LerpToPosition(1.2f, cameraCenter, true));
        GameObject.Find("GameBoard").GetComponent<GameLogic>().enabled = false;
        GameObject.Find("GameBoard").GetComponent<TutorialLogic>().enabled = true;
        GameObject.Find("GameBoard").GetComponent<TutorialLogic>().BeginTutorial();
    }
    IEnumerator LerpToPosition(float lerpSpeed, Vector3 newPosition, bool useRelativeSpeed = false)
    {
        // Clearing menu here stops Escape from quitting once the transition has begun.
        menu = false;
        float t = 0f;
        Vector3 startingPos = transform.position;
        while (t < 1.0f)
        {
            t += Time.deltaTime * (Time.timeScale / lerpSpeed);

            transform.position = Vector3.Lerp(startingPos, newPosition, t);
            if (gameObject.GetComponent<Camera>().orthographicSize < 5f)
            {
                // The zoom grows by more each frame as t rises, and stops once the size reaches 5.
                gameObject.GetComponent<Camera>().orthographicSize += t * 0.1f;
            }
            yield return 0;
        }
        // Control passes to the main camera only after t reaches 1.
        gameObject.GetComponent<Camera>().enabled = false;
        DestructionManager.mainCamera.enabled = true;
    }
    public Vector3 cameraCenter;
    public GameObject canvas;

    public bool menu = true;
}
