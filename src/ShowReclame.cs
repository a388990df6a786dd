/*
 * Shows interstitial ads, preferring Chartboost and falling back to AdMob. Start keeps only the
 * first instance, picks the AdMob unit by store, initialises AdMob, and after two seconds caches
 * both ads. Show displays whichever ad is ready and requests the next one. Open and close events
 * from both SDKs drive the static IsShowBanner flag, which is set while an ad is on screen and
 * cleared 0.3 seconds after it closes.
 */
using UnityEngine;
using System.Collections;
using ChartboostSDK;
using admob;

public class ShowReclame : MonoBehaviour {
	public static bool IsShowBanner;

	public static bool IsPlayAgainPressed = false;

	public static ShowReclame instance;

	public Stores CurrentStore;

	public bool IsDebug = false;

	string INTERSTITIAL_ID = string.Empty;

	void Awake()
	{
		// This runs before the duplicate check in Start, so a duplicate survives the load and is
		// then destroyed in Start.
		DontDestroyOnLoad (gameObject);
	}

	void Start () {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
			return;
		}

		// Stores other than these two leave the ID empty.
		switch (CurrentStore) {
		case Stores.GoogleStore:
			INTERSTITIAL_ID = "ca-app-pub-0000000000000000/0000000001";
			break;
		case Stores.Amazon:
			INTERSTITIAL_ID = "ca-app-pub-0000000000000000/0000000002";
			break;
		}
		
		admob.Admob.Instance ().initAdmob("", INTERSTITIAL_ID);

		StartCoroutine (LoadReclame ());
	}

	IEnumerator LoadReclame()
	{
		yield return new WaitForSeconds (2f);
		// Auto-caching is off, so every branch of Show explicitly requests the next Chartboost ad.
		Chartboost.setAutoCacheAds (false);
		Chartboost.cacheInterstitial (CBLocation.Default);

		Admob.Instance ().loadInterstitial ();
	}

	public void Show()
	{
		// When neither ad is ready, nothing is shown, but both are requested so that a later call
		// can succeed.
		if (Chartboost.hasInterstitial (CBLocation.Default)) {
			if (IsDebug) print ("Chartboost show");
			Chartboost.showInterstitial (CBLocation.Default);
			Chartboost.cacheInterstitial (CBLocation.Default);
		} else if(Admob.Instance ().isInterstitialReady ()) {
			if (IsDebug) print ("AdMob show");
			Chartboost.cacheInterstitial (CBLocation.Default);
			Admob.Instance ().showInterstitial ();
		} else {
			Chartboost.cacheInterstitial (CBLocation.Default);
			Admob.Instance ().loadInterstitial ();
		}
	}

	void onInterstitialEvent (string eventName, string msg)
	{
		if (IsDebug) {
			Debug.Log("AdMob Event: " + eventName);
			Debug.Log ("AdMob: " + msg);
		}

		if(eventName == AdmobEvent.onAdOpened)
		{
			DisableExitButton();
		}

		// AdMob is reloaded on close, while Chartboost is re-cached at show time instead.
		if (eventName == AdmobEvent.onAdClosed) {
			StartCoroutine(EnableExitButton());
			Admob.Instance ().loadInterstitial ();
		}
	}

	void OnEnable()
	{
		// Handlers are attached here and removed in OnDisable, so a disabled or destroyed copy
		// stops receiving SDK events.
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		
		Admob.Instance ().interstitialEventHandler += onInterstitialEvent;
	}

	void OnDisable()
	{
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;

		Admob.Instance ().interstitialEventHandler -= onInterstitialEvent;
	}

	void didCacheInterstitial (CBLocation location)
	{
		if(IsDebug) Debug.Log("ChartBoost: Chache Intersetial Success");
	}

	void didFailToLoadInterstitial (CBLocation location, CBImpressionError error)
	{
		if(IsDebug) Debug.Log("ChartBoost: Chache Intersetial fail: " + error);
	}

	void didDisplayInterstitial(CBLocation obj)
	{
		if (IsDebug) Debug.Log ("ChartBoost: Display Intersetial");

		DisableExitButton ();
	}

	void didCloseInterstitial(CBLocation obj)
	{
		if (IsDebug) Debug.Log ("ChartBoost: Close Intersetial");

		StartCoroutine (EnableExitButton());
	}

	void didClickInterstitial(CBLocation obj)
	{
		// A click clears the flag at once, without the delay used on close.
		IsShowBanner = false;
	}

	void DisableExitButton()
	{
		IsShowBanner = true;
	}

	IEnumerator EnableExitButton()
	{
		yield return new WaitForSeconds(0.3f);

		IsShowBanner = false;
	}
}
