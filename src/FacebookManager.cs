/*
 * Keeps one manager across scene loads that logs the player in to Facebook, reads their profile
 * through the Graph API and registers them with the game server. Later duplicates destroy
 * themselves in Start. SetInit is the entry point: it either goes straight to the profile request
 * or first asks for email read permission. Both paths end in FBUserInfoCallBack.
 */
using System.Collections.Generic;
using UnityEngine;

using Facebook.Unity;
using UnityEngine.SceneManagement;

public class FacebookManager : MonoBehaviour {

	public static FacebookManager instance;

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
	}

	// Use this for initialization
	void Start () {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
			return;
		}

	}

	public void SetInit() {

		if (FB.IsLoggedIn) {
			FBLoggedIn ();
		} else {
			List<string> permissions=new List<string>();
			permissions.Add("email");
			FB.LogInWithReadPermissions (permissions, FBLoginCallBack);
		}

	}

	/// <summary>
	/// Stops game time while the game is hidden and restores normal speed when it is shown.
	/// </summary>
	void OnHideUnity(bool IsGameShown)
	{
		if (!IsGameShown)
			Time.timeScale = 0.0f;
		else
			Time.timeScale = 1.0f;
	}

	void FBLoginCallBack(IResult result) {
		if (FB.IsLoggedIn) {
			FBLoggedIn ();
		}
	}

	void FBLoggedIn() {

		TalrerenPluginManager.ShowProgressBar("Loading...");

		FB.API ("me?fields=id,first_name,last_name,email,age_range,gender,timezone,picture",HttpMethod.GET,FBUserInfoCallBack);

	}


	void FBUserInfoCallBack(IResult result) {
		Debug.Log (result.RawResult);
		TalrerenPluginManager.HideProgressBar();

		// The profile id is saved locally even when the server is not connected; registration
		// happens only with a live connection.
		Dictionary<string, string> dict = FacebookUtil.DeserializeJSONProfileFull (result.RawResult);

		PlayerPrefs.SetString ("LOGIN_WITH", "FACEBOOK");

		PlayerPrefs.SetString ("PLAYER_FB_NUMBER", dict ["id"]);

		if (StartConnectionScript.instance && StartConnectionScript.instance.IsConnected()) {
			StartConnectionScript.instance.FBRegister (dict ["first_name"], dict ["last_name"], dict ["id"], dict ["email"], dict ["gender"], dict ["picture"]);
		}



	}

}
