/*
 * Closes the settings dialog it is on; SettingsDialog resumes the timer when it is disabled.
 */
using UnityEngine;

public class CloseSettingsButton : MonoBehaviour {

	public void CloseButtonClick() {
		Destroy (gameObject);
	}
}
