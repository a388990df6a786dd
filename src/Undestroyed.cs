/*
 * Keeps a game scene's objects alive across scene loads and restores them. Save moves every root
 * object except the listed service objects under this object's first child and deactivates that
 * child. Because this object is kept on load, the parked objects survive. When the scene changes
 * to "game" and the timed-game mode still matches, Update destroys the new root objects and moves
 * the parked ones back to the root. Check discards everything when the mode has changed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Undestroyed : MonoBehaviour {
	public static Undestroyed instance;

	bool IsTimeGame;

	bool IsCloseGame;
	string prev_scene = "";

	void Awake()
	{
		// The first instance is kept, and later copies destroy themselves before
		// DontDestroyOnLoad.
		if(instance == null)
		{
			instance = this;
		}
		else if(instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// Records the mode at creation, and restoring happens only while it still matches.
		IsTimeGame = Settings.IsTimeGame;
	}

	public void Check()
	{
		if(Settings.IsTimeGame != IsTimeGame)
		{
			// Clearing the static lets the next instance created become the holder.
			instance = null;
			Destroy(gameObject);
		}
	}

	void Update()
	{
		// prev_scene starts empty, so the first frame counts as a scene change.
		if(prev_scene != SceneManager.GetActiveScene().name)
		{
			if(SceneManager.GetActiveScene().name == "game" && !transform.GetChild(0).gameObject.activeSelf && IsTimeGame == Settings.IsTimeGame)
			{
				transform.GetChild(0).gameObject.SetActive(true);

				// With nothing parked, the new scene's objects are left in place.
				if(transform.GetChild(0).childCount != 0)
				{
					var all = FindObjectsOfType (typeof(GameObject));
					
					foreach (GameObject current in all) {
						if(current.name == "AudioObject") continue;
						if(current.name == "BillingObject") continue;
						if(current.name == "ShowReclame") continue;
						if(current.name == "Chartboost") continue;
						if(current.name == "TalrerenEventListener") continue;
						if(current.name == "OpenIABEventManager") continue;
						if(current.name == "BPLNEventListener") continue;
						if(current.name == "GAv3") continue;
						if(current.name == "StartConnection") continue;
						if(current.name == "fbManager") continue;
						if(current.name == "UnityFacebookSDKPlugin") continue;
						if(current.name.StartsWith("PlayerIO")) continue;
						if(current.name.StartsWith("EventSystem")) continue;

						// Only root objects other than the holder are destroyed, and their
						// children go with them.
						if(current != gameObject && current.transform.parent == null)
							Destroy (current);
					}
					
					var count = transform.GetChild(0).childCount;

					for(var i = 0; i < count; i++)
					{
						// Each pass detaches the current first child, so index 0 is used while the
						// count is fixed beforehand.
						transform.GetChild(0).GetChild(0).SetParent(null);
					}
				}
			}
		}
		prev_scene = SceneManager.GetActiveScene().name;
	}

	public void Save()
	{
		var all = FindObjectsOfType (typeof(GameObject));
		
		foreach (GameObject current in all) {
			if(current.name == "AudioObject") continue;
			if(current.name == "BillingObject") continue;
			if(current.name == "ShowReclame") continue;
			if(current.name == "Chartboost") continue;
			if(current.name == "TalrerenEventListener") continue;
			if(current.name == "OpenIABEventManager") continue;
			if(current.name == "BPLNEventListener") continue;
			if(current.name == "GAv3") continue;
			if(current.name == "StartConnection") continue;
			if(current.name == "fbManager") continue;
			if(current.name == "UnityFacebookSDKPlugin") continue;
			if(current.name.StartsWith("PlayerIO")) continue;
			if(current.name.StartsWith("EventSystem")) continue;
			
			if(current != gameObject && current.transform.parent == null)
				current.transform.SetParent (transform.GetChild(0));
		}
		
		// Deactivating the holder hides and stops the parked objects until Update reactivates it.
		transform.GetChild(0).gameObject.SetActive(false);
	}
}
