/*
 * Runs the main menu. It logs an analytics open event, then either shows the registration splash
 * or calls ShowReclame. Its buttons load the game or leaders scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.MiniJSON;
using Facebook.Unity;

public class MainMenuGameManager : MonoBehaviour {
    public static MainMenuGameManager instance;
    public GameObject RegisterSplash;

    void Awake()
    {
        instance = this; 
    }

	// Use this for initialization
	void Start () {
        CGoogleAnalytics.LogEvent("MENU", "OPEN", "START_GAME", 1);
        // Registration is offered only while no PRIMARY_CODE is stored and the connection reports
        // itself connected; otherwise ShowReclame runs if it is present.
        if(!PlayerPrefs.HasKey("PRIMARY_CODE") && StartConnectionScript.instance && StartConnectionScript.instance.IsConnected())
        {
            ShowRegister();
        }
        else if (ShowReclame.instance != null)
		{
            ShowReclame.instance.Show();
		}
	}

    internal void ShowRegister()
    {
        RegisterSplash.SetActive(true);
    }

    internal void HideRegister()
    {
        RegisterSplash.SetActive(false);
    }

    // play buttons: 1 for a timed game, 0 for an untimed one; a kept game of the other mode is dropped
    public void PlayGame(int timeType)
    {
        PlayerPrefs.SetInt("TYPE_TIME", timeType);
        // Any value other than 1 counts as untimed.
        Settings.IsTimeGame = timeType == 1;
        if (Undestroyed.instance)
            Undestroyed.instance.Check();
        SceneManager.LoadScene("game");
    }

    public void ShowLeaders()
    {
        SceneManager.LoadScene("leaders");
    }
}
