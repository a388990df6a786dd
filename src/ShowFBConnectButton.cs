/*
 * Shows the button when no PRIMARY_CODE is stored and hides it for codes starting with "fb_"; any
 * other code leaves it unchanged.
 */
using UnityEngine;

public class ShowFBConnectButton : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		if (!PlayerPrefs.HasKey ("PRIMARY_CODE")) {
			gameObject.SetActive (true);
		} else {
			if (PlayerPrefs.GetString ("PRIMARY_CODE").StartsWith ("fb_")) {
				gameObject.SetActive (false);
			}
		}
	}
}
