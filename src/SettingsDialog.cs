/*
 * Pauses the game timer while the settings dialog is open and resumes it when the dialog is
 * disabled; the connect button starts social login and then closes the dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsDialog : MonoBehaviour {
	void Start () {

		if (TimerScript.instance != null) {
			TimerScript.instance.PauseTimer ();
		}

	}

	void OnDisable() {
		if (TimerScript.instance != null) {
			TimerScript.instance.ResumeTimer ();
		}
	}

	public void FBConnect() {

		if (FacebookManager.instance) {
			FacebookManager.instance.SetInit ();
		}
		GetComponent<CloseSettingsButton> ().CloseButtonClick ();

	}
}
