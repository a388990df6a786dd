/*
 * Forwards string payloads such as dialog ids, button ids or JSON text to static C# events. Each
 * private handler raises its matching event only when a subscriber is attached. Because the events
 * are static, subscribers need no reference to this component.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TalrerenPluginEventListener : MonoBehaviour {

	public static event Action<string> acceptButtonClickEvent;
	public static event Action<string> cancelButtonClickEvent;
	public static event Action<string> neutralButtonClickEvent;
	public static event Action<string> listButtonClickEvent;
	public static event Action<string> onUserInfoRecieved;

	void Awake() {
		// Keeps this GameObject and its handlers alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	void OnAcceptButtonClick ( string DialogId) {
		// The null check skips the call when nobody has subscribed, because invoking a null event
		// throws NullReferenceException.
		if (acceptButtonClickEvent != null) {
			acceptButtonClickEvent(DialogId);
		}
	}

	void OnCancelButtonClick ( string DialogId) {
		if (cancelButtonClickEvent != null) {
			cancelButtonClickEvent(DialogId);
		}
	}
	void OnNeutralButtonClick ( string DialogId) {
		if (neutralButtonClickEvent != null) {
			neutralButtonClickEvent(DialogId);
		}
	}
	void OnListButtonClickEvent ( string buttonId) {
		if (listButtonClickEvent != null) {
			listButtonClickEvent(buttonId);
		}
	}
	
	void OnUserInfoRecieved ( string JSONData) {
		if (onUserInfoRecieved != null) {
			onUserInfoRecieved(JSONData);
		}
	}
}
