/*
 * Shows Android toasts, a progress bar and message dialogs by calling Java singletons from the
 * plugin's Notifications and Messages classes. Every method follows the same order. It reads the
 * current Unity activity into activityContext, fetches the singleton once and caches it, and calls
 * setContext with the activity. It then posts the actual UI call to the activity's UI thread. The
 * singletons are cached for later calls, but the activity is re-read and re-set on every call.
 */
using UnityEngine;
using System;

public class TalrerenPluginManager : MonoBehaviour {
	/// <summary>
	/// Shared by every method and overwritten at the start of each one.
	/// </summary>
	private static AndroidJavaObject activityContext = null;
	/// <summary>
	/// Notifications singleton, shared by ShowToast, ShowProgressBar and HideProgressBar.
	/// </summary>
	private static AndroidJavaObject toastExample = null;
	/// <summary>
	/// Messages singleton, shared by the three dialog methods.
	/// </summary>
	private static AndroidJavaObject toastExampleMessage = null;
	static AndroidJavaRunnable ac;

	public static void ShowToast(string Message, bool LongToast = false)
	{
		// Only the UnityPlayer class handle is disposed here; the activity object it returns is
		// kept in the static field.
		using(AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activityContext = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		using(AndroidJavaClass buildClass =new AndroidJavaClass("com.talreren.androidplugins.Notifications"))
		{
			if(buildClass!= null){
				// Fetched lazily through the Java static instance() on first use; later calls
				// reuse the same object.
				if(toastExample == null)
					toastExample = buildClass.CallStatic<AndroidJavaObject>("instance");
				
				// setContext runs before the runnable is posted, so the Java object already holds
				// this activity when the UI work executes.
				toastExample.Call("setContext",activityContext);
				// LongToast picks showMessageLong over showMessage.
				if(LongToast)
				{
					// Android UI work runs on the UI thread, so the call is wrapped in an
					// AndroidJavaRunnable and posted with runOnUiThread instead of running on
					// Unity's thread. The lambda captures Message for the later call.
					activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() => {
						toastExample.Call("showMessageLong", Message);
						}));
				}
				else
				{
					activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() => {
						toastExample.Call("showMessage", Message);
						}));
				}
			}
		}	
	}
	public static void ShowProgressBar(string Message)
	{
		using(AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activityContext = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		using(AndroidJavaClass buildClass =new AndroidJavaClass("com.talreren.androidplugins.Notifications"))
		{
			if(buildClass!= null){
				if(toastExample == null)
					toastExample = buildClass.CallStatic<AndroidJavaObject>("instance");
				
				toastExample.Call("setContext",activityContext);
				
				activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() => {
						toastExample.Call("showProgressBar", Message);
				}));
			}
		}	
	}
	
	public static void HideProgressBar()
	{
		using(AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activityContext = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		using(AndroidJavaClass buildClass =new AndroidJavaClass("com.talreren.androidplugins.Notifications"))
		{
			if(buildClass!= null){
				if(toastExample == null)
					toastExample = buildClass.CallStatic<AndroidJavaObject>("instance");
				
				toastExample.Call("setContext",activityContext);
				
				activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() => {
						toastExample.Call("hideProgressBar");
				}));
			}
		}	
	}
	
	public static void ShowMessageBoxDialog (string Message, string Title, string AcceptButtonText, string CancelButtonText, string DialogId)
	{
		using(AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activityContext = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		using(AndroidJavaClass buildClass =new AndroidJavaClass("com.talreren.androidplugins.Messages"))
		{
			if(buildClass!= null){
				// Messages has its own cached singleton, separate from the Notifications one.
				if(toastExampleMessage == null)
					toastExampleMessage = buildClass.CallStatic<AndroidJavaObject>("instance");
				
				toastExampleMessage.Call("setContext",activityContext);
				
				activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() => {
						// Here the arguments go to Java as Title, Message, whereas ShowMessageBox
						// sends Message, Title.
						toastExampleMessage.Call("showMessageBoxDialog", Title, Message, AcceptButtonText, CancelButtonText, DialogId);
				}));
			}
		}
	}
	
	public static void ShowMessageBox(string Message, string Title, string ButtonText, string DialogId)
	{
		using(AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activityContext = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		using(AndroidJavaClass buildClass =new AndroidJavaClass("com.talreren.androidplugins.Messages"))
		{
			if(buildClass!= null){
				if(toastExampleMessage == null)
					toastExampleMessage = buildClass.CallStatic<AndroidJavaObject>("instance");
				
				toastExampleMessage.Call("setContext",activityContext);
				
				activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() => {
						toastExampleMessage.Call("showMessageBox", Message, Title, ButtonText ,DialogId);
				}));
			}
		}
	}

	/// <summary>
	/// Unlike the other dialogs, no dialog id is sent; only the title and the ButtonNames array go
	/// to Java.
	/// </summary>
	public static void ShowListMessageBox (string Title, String[] ButtonNames) {

		using(AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activityContext = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		using(AndroidJavaClass buildClass =new AndroidJavaClass("com.talreren.androidplugins.Messages"))
		{
			if(buildClass!= null){
				if(toastExampleMessage == null)
					toastExampleMessage = buildClass.CallStatic<AndroidJavaObject>("instance");
				
				toastExampleMessage.Call("setContext",activityContext);
				
				activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() => {
						toastExampleMessage.Call("showListMessageBox", Title, ButtonNames);
				}));
			}
		}

	}
}
