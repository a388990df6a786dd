/*
 * A message dialog whose texts are set through the setters; its button forwards to ClickEvent, and
 * DestroyObject removes it after 0.35 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class OkDialogScript : MonoBehaviour {

	public Text Title;
	public Text Message;
	public Text ButtonTitle;


	public UnityEvent ClickEvent = new UnityEvent ();

	public void SetTitle(string title) {
		Title.text = title;
	}

	public void SetMessage(string message) {
		Message.text = message;
	}

	public void SetButtonTitle(string title) {
		ButtonTitle.text = title;
	}

	public void ButtonClick() {
		ClickEvent.Invoke ();
	}

	public void DestroyObject() {
		Invoke ("DestroyLater", 0.35f);
	}

	void DestroyLater() {
		Destroy (gameObject);
	}

}
