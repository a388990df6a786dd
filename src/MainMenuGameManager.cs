using UnityEngine;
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
}
