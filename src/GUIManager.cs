/*
 * Switches between the menu, options, credits, gameplay and win screens by activating and
 * deactivating their root objects. Start opens on the main menu, and each public method, called
 * from outside this class, brings up one screen.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class GUIManager : MonoBehaviour {

    public GameObject scrMainMenu;

    public GameObject scrCredits;

    public GameObject scrOptions;

    public GameObject scrGameplay;

    public GameObject scrP1Win;

    public GameObject scrP2Win;


	// Use this for initialization
	void Start () {
        scrMainMenu.SetActive(true);
        scrOptions.SetActive(false);
        scrCredits.SetActive(false);
        scrGameplay.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {

    }
    public void OnStart()
    {
        scrMainMenu.SetActive(false);
        scrGameplay.SetActive(true);
        scrOptions.SetActive(false);
        scrCredits.SetActive(false);
    }

    public void OnOptions()
    {
        scrMainMenu.SetActive(false);
        scrOptions.SetActive(true);
        scrCredits.SetActive(false);
        
    }

    public void OnCredits()
    {
        scrMainMenu.SetActive(false);
        scrGameplay.SetActive(false);
        scrOptions.SetActive(false);
        scrCredits.SetActive(true);

    }

    public void OnRestart()
    {
        // Instead of toggling screens, this reloads the scene at build index 0.
        SceneManager.LoadScene(0);
    }

    public void Exit()
    {
        scrCredits.SetActive(false);
    }

    public void OnP1Win()
    {
        // Start never touches the win screens, so they stay as the scene sets them until one of
        // these two methods shows one.
        scrP1Win.SetActive(true);
        scrGameplay.SetActive(false);
    }

    public void OnP2Win()
    {
        scrP2Win.SetActive(true);
        scrGameplay.SetActive(false);
    }
}
