/*
 * Keeps one lasting connection to a PlayerIO server. On Awake it connects with a stored or random
 * user name, then creates or joins a start room for that user. Incoming messages are queued by the
 * connection handler and handled on the next FixedUpdate. There they update PlayerPrefs and
 * Settings, raise MaxRaitingReceived, or show dialogs. Public methods send requests over the same
 * connection, and most do nothing while it is null. The menu scene loads three seconds after
 * Start, and the object survives scene changes.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using PlayerIOClient;
using UnityEngine.UI;

/// <summary>
/// Carries the JSON string of one leaderboard reply to the MaxRaitingReceived subscribers.
/// </summary>
public class MaxRaitingEventArgs : EventArgs {

	public MaxRaitingEventArgs(string input) {
		this.JSONString = input;
	}
	public string JSONString { get; private set; }
}

public class StartConnectionScript : MonoBehaviour {

	public static StartConnectionScript instance;
	private Client cl;
	Connection con;

	public GameObject OkDialogPrefab;
	public bool IsLocalhsot;
	/// <summary>
	/// TryToConnect sets this so that the failure callbacks keep retrying. A successful room join
	/// clears it.
	/// </summary>
	private bool IsTryingConnect;
	private string username = string.Empty;
	/// <summary>
	/// Filled by con_OnMessage and emptied at the end of each FixedUpdate.
	/// </summary>
	private List<Message> ms = new List<Message>();
	/// <summary>
	/// Set by loadScene. changeScene reads it to let the loaded scene activate.
	/// </summary>
	private AsyncOperation async;

	void Awake()
	{
		// Keeps the connection and the message queue alive across scene loads.
		DontDestroyOnLoad(gameObject);
		ConnectServer();
	}
	
	/// <summary>
	/// The first instance becomes the shared instance. Any later copy is destroyed and returns
	/// before LoadMenu is scheduled.
	/// </summary>
	void Start() {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
			return;
		}
		Invoke("LoadMenu", 3.0f);
	}
	
	void LoadMenu()
	{
		SceneManager.LoadScene("menu");
	}

	void OnDisable() 
	{
		if (con != null)
			con.Disconnect();
	}
	
	public bool IsConnected() {
		if (con == null)
			return false;
		return con.Connected;
	}

	/// <summary>
	/// A registered player connects under the stored PRIMARY_CODE. Anyone else gets user_ plus a
	/// random number from 0 to 99999, such as user_4213, because the integer Range excludes its
	/// upper bound.
	/// </summary>
	public void ConnectServer()
	{
		if (PlayerPrefs.HasKey("PRIMARY_CODE"))
		{
			username = PlayerPrefs.GetString("PRIMARY_CODE");
		}
		else 
		{
			username = "user_" + UnityEngine.Random.Range(0, 100000);
		}

		// On success this stores the client, points it at a development server if IsLocalhsot is
		// set, and then joins the room. On failure it retries only while IsTryingConnect is set,
		// so a retry loop lasts until a connection succeeds.
		PlayerIO.Connect("YOUR_PLAYERIO_GAME_ID", "Public", username
		                 , null, null, null, delegate(Client cl)
        {
			Debug.Log("Connected to server!"); 
            this.cl = cl;

            if (IsLocalhsot)
            {
                cl.Multiplayer.DevelopmentServer = new ServerEndpoint("192.168.15.101", 8184);
            }

            CreateRoom();
        }, delegate (PlayerIOError er) 
        { 
			if(IsTryingConnect)
				TryToConnect();
        });
	}

	void CreateRoom() 
	{
		// The room id START_ plus the user name gives each user a separate room, which is created
		// if it does not exist yet.
		cl.Multiplayer.CreateJoinRoom("START_" + username, "StartRoom", true, null, null, delegate (Connection con) 
        { 
			Debug.Log("Connected to room!");
            this.con = con;
			// The handlers are attached before Connected is raised, so subscribers can send and
			// receive right away.
			this.con.OnMessage += con_OnMessage;
        	this.con.OnDisconnect += con_OnDisconnect;
        	OnConnected();

			if(IsTryingConnect)
				IsTryingConnect = false;
			// Without PRIMARY_CODE the player is unregistered, so the main menu is asked to show
			// the register form.
			if(!PlayerPrefs.HasKey("PRIMARY_CODE"))
			{
				if(MainMenuGameManager.instance)
					MainMenuGameManager.instance.ShowRegister();
			}
        }, delegate (PlayerIOError er) 
        { 
			print(er);
			if(IsTryingConnect)
				TryToConnect();
        });
	}

	/// <summary>
	/// Reconnects from scratch when there is no connection or it has dropped. Otherwise it only
	/// clears the retry flag.
	/// </summary>
	public void TryToConnect () {
		if (con == null) {
			IsTryingConnect = true;
			ConnectServer();
		} else if (!con.Connected) {
			IsTryingConnect = true;
			ConnectServer();
		} else {
			IsTryingConnect = false;
		}
	}
	
	void con_OnDisconnect (object sender, string message) {
		Debug.LogWarning("Disconnected");
	}

	/// <summary>
	/// Only queues the message. FixedUpdate does the actual handling.
	/// </summary>
	void con_OnMessage (object sender, Message e) {
		ms.Add(e);
	}

	protected virtual void OnMaxRaitingReceived(string input) {
        if (MaxRaitingReceived != null) {
            MaxRaitingReceived(this, new MaxRaitingEventArgs(input));
        }
    }
    
    public event EventHandler<MaxRaitingEventArgs> MaxRaitingReceived;

    protected virtual void OnConnected() {
        if (Connected != null) {
            Connected(this, new EventArgs());
        }
    }
    
    public event EventHandler Connected;

	/// <summary>
	/// Handles every queued message in arrival order, then clears the queue.
	/// </summary>
	void FixedUpdate() 
	{
		foreach (Message m in ms) 
		{
			switch(m.Type) 
			{
				case "WEEK_MONTH":
					Settings.SetWeekNumber(m.GetInt(0));
					Settings.SetMonthNumber(m.GetInt(1));
					break;
				// Values 0, 1 and 2 are the server's all-time, month and week maxima. For each
				// one, a POST flag of 0 means the server value overwrites the local one. A flag of
				// 1 means the local value is still unsent, so it is posted instead.
				case "MAXES_RAITINGS":
					print("MAXES_RAITINGS: " + m.GetInt(0) + " " + m.GetInt(1) + " " + m.GetInt(2));
					if (PlayerPrefs.GetInt("POST_RAITING_MAX") == 0) {
						PlayerPrefs.SetInt("RAITING_MAX", m.GetInt(0));
					} else {
						PostMaxRaiting(Settings.GetMaxRating());
					}
					if (PlayerPrefs.GetInt("POST_RAITING_MONTH_MAX") == 0) {
						PlayerPrefs.SetInt("RAITING_MONTH_MAX", m.GetInt(1));
					} else {
						PostMaxMonthRaiting(Settings.GetMaxRatingMonth());
					}
					if (PlayerPrefs.GetInt("POST_RAITING_WEEK_MAX") == 0) {
						PlayerPrefs.SetInt("RAITING_WEEK_MAX", m.GetInt(2));
					} else {
						PostMaxWeekRaiting(Settings.GetMaxRatingWeek());
					}
					// The hint count at index 4 is applied only when there are more than three
					// values and the boolean at index 3 is true.
					if(m.Count > 3 && m.GetBoolean(3))
						PlayerPrefs.SetInt("HCNT", m.GetInt(4));
					break;
				// The server acknowledges a posted maximum, so the pending-post flag is cleared.
				case "NEW_MAX_RAITING":
					PlayerPrefs.SetInt("POST_RAITING_MAX", 0);
					break;
				case "NEW_MAX_MONTH_RAITING":
					PlayerPrefs.SetInt("POST_RAITING_MONTH_MAX", 0);
					break;
				case "NEW_MAX_WEEK_RAITING":
					PlayerPrefs.SetInt("POST_RAITING_WEEK_MAX", 0);
					break;
				// All three leaderboard replies raise the same event with the JSON string at index
				// 0.
				case "LOAD_WEEK_RAITING":
				case "LOAD_MONTH_RAITING":
				case "LOAD_MAX_RAITING":
					OnMaxRaitingReceived(m.GetString(0));
					break;
				case "LOAD_DATA_ERROR":
					print(m.GetString(0));
					break;
				case "ERROR":
					print(m.GetString(0));
					break;
				// Stores the login source, the code and the login name. Then it hides the register
				// form and shows a dialog. When the dialog is clicked, the menu starts loading
				// with activation held back, and it activates 0.4 seconds later.
				case "REGISTER_SUCCESS":
					PlayerPrefs.SetString("LOGIN_WITH", m.GetString(0));
					PlayerPrefs.SetString("PRIMARY_CODE", m.GetString(1));
					PlayerPrefs.SetString("Login", m.GetString(2));
					Settings.SetScoreLevel(m.GetInt(3));
					PlayerPrefs.SetInt("HCNT", m.GetInt(4));
					if(MainMenuGameManager.instance)
						MainMenuGameManager.instance.HideRegister();
					
					GameObject goUI = GameObject.Find("CanvasUI");
					GameObject obj = (GameObject)Instantiate(OkDialogPrefab, new Vector3(0, 0, -5.0f), Quaternion.identity);
					obj.GetComponent<OkDialogScript>().SetTitle(Settings.FIFTEEN_TITLE);
					obj.GetComponent<OkDialogScript>().SetMessage(Settings.REGISTER_SUCCESS);
					obj.GetComponent<OkDialogScript>().SetButtonTitle(Settings.ACCEPT_BUTTON);
					obj.GetComponent<OkDialogScript>().ClickEvent.AddListener(delegate {
							Invoke("changeScene", 0.4f);
							StartCoroutine(loadScene("menu"));
						});
					// Parents the dialog under CanvasUI and resets its scale to 1, so it keeps its
					// prefab size inside the canvas.
					obj.transform.SetParent(goUI.transform);
					obj.transform.localScale = new Vector3(1f, 1f, 1f);
					break;
				case "FB_REGISTER_SUCCESS":
					print("FB_REGISTER_SUCCESS");
					PlayerPrefs.SetString("REGISTER_TYPE", m.GetString(0));
					PlayerPrefs.SetString("PRIMARY_CODE", m.GetString(1));
					PlayerPrefs.SetString("Login", m.GetString(2));
					Settings.SetScoreLevel(m.GetInt(3));
					PlayerPrefs.SetInt("HCNT", m.GetInt(4));
					if(MainMenuGameManager.instance)
						MainMenuGameManager.instance.HideRegister();
					
					GameObject goUITwo = GameObject.Find("CanvasUI");
					GameObject objTwo = (GameObject)Instantiate(OkDialogPrefab, new Vector3(0, 0, -5.0f), Quaternion.identity);
					objTwo.GetComponent<OkDialogScript>().SetTitle(Settings.FIFTEEN_TITLE);
					objTwo.GetComponent<OkDialogScript>().SetMessage(Settings.FB_LOGIN_SUCCESS);
					objTwo.GetComponent<OkDialogScript>().SetButtonTitle(Settings.ACCEPT_BUTTON);
					objTwo.GetComponent<OkDialogScript>().ClickEvent.AddListener(delegate {
						Invoke("changeScene", 0.4f);
						StartCoroutine(loadScene("menu"));
					});
					objTwo.transform.SetParent(goUITwo.transform);
					objTwo.transform.localScale = new Vector3(1f, 1f, 1f);
					break;
				case "FB_REGISTER_FAIL":
					print("FB_REGISTER_FAIL");
					GameObject goUIThree = GameObject.Find("CanvasUI");
					GameObject objThree = (GameObject)Instantiate(OkDialogPrefab, new Vector3(0, 0, -5.0f), Quaternion.identity);
					objThree.GetComponent<OkDialogScript>().SetTitle(Settings.FIFTEEN_TITLE);
					objThree.GetComponent<OkDialogScript>().SetMessage(m.GetString(0));
					objThree.GetComponent<OkDialogScript>().SetButtonTitle(Settings.ACCEPT_BUTTON);
					objThree.transform.SetParent(goUIThree.transform);
					objThree.transform.localScale = new Vector3(1f, 1f, 1f);
					break;
				// Adds 100 to the stored hint count, for example 20 becomes 120, and shows a
				// toast.
				case "HINTS_100":
					print("HINTS_100");
					int beforeHintCount = PlayerPrefs.GetInt("HCNT");
					PlayerPrefs.SetInt("HCNT", beforeHintCount + 100);
					TalrerenPluginManager.ShowToast(Settings.FB_REGISTER_PRIZE, false);
					break;
				default: 
					print("THERE IS NO SUCH MESSAGE TYPE: " + m.Type);
					break;
			}
		}
		ms.Clear();
	}

	/// <summary>
	/// Sends the registration only over a live connection, together with the device id, device
	/// model, score and hint count. Otherwise it shows a connection error dialog.
	/// </summary>
	public void LoginRegister(string login)
	{
		if (con != null && con.Connected)
		   con.Send("REGISTRATION", login, TalrerenAnalyticManager.GetDeviceId(), TalrerenAnalyticManager.GetDeviceModel(), 
								Settings.GetScore(), PlayerPrefs.GetInt("HCNT"));
		else
		{
			GameObject obj = (GameObject)Instantiate(OkDialogPrefab, new Vector3(0, 0, -5.0f), Quaternion.identity);
			obj.GetComponent<OkDialogScript>().SetTitle(Settings.FIFTEEN_TITLE);
			obj.GetComponent<OkDialogScript>().SetMessage(Settings.ERROR_CONNECT_TO_SERVER);
			obj.GetComponent<OkDialogScript>().SetButtonTitle(Settings.ACCEPT_BUTTON);
		}
	}

	 public void FBRegister(string FirstName, string LastName, string FBCode, string Email, string Gender, string Picture)
	{
		con.Send("FB_REGISTRATION", TalrerenAnalyticManager.GetDeviceId(), TalrerenAnalyticManager.GetDeviceModel(), 
						 FirstName, LastName, FBCode, Email, Gender, Picture, 
						 Settings.GetScore(), PlayerPrefs.GetInt("HCNT"));
	}

	/// <summary>
	/// Posts each maximum whose pending flag is 1.
	/// </summary>
	public void UpdateRaitings()
	{
		if (PlayerPrefs.GetInt("POST_RAITING_MAX") == 1) {
			PostMaxRaiting(Settings.GetMaxRating());
		}
		if (PlayerPrefs.GetInt("POST_RAITING_MONTH_MAX") == 1) {
			PostMaxMonthRaiting(Settings.GetMaxRatingMonth());
		}
		if (PlayerPrefs.GetInt("POST_RAITING_WEEK_MAX") == 1) {
			PostMaxWeekRaiting(Settings.GetMaxRatingWeek());
		}
	}

	public void RequestMoney()
	{
		if(con != null)
			con.Send("GET_MONEY");
	}

	public void PressExtraDouble()
	{
		if(con != null)
			con.Send("DOUBLE_POINTS");
	}

	public void PressPlusSix()
	{
		if(con != null)
			con.Send("PLUS_SIX");
	}

	public void PressUnFarkle()
	{
		if(con != null)
			con.Send("UNFARKLE");
	}

	public void PostUserScore()
	{
		if(con != null)
			con.Send("USER_SCORE", Settings.GetScore());
	}

	/// <summary>
	/// Sends only while POST_RAITING_MAX is 1. The value sent is read from Settings, not from the
	/// max argument.
	/// </summary>
	public void PostMaxRaiting(int max)
	{
		if(con != null && PlayerPrefs.GetInt("POST_RAITING_MAX",0)==1)
		{
			con.Send("NEW_MAX_RAITING", Settings.GetMaxRating());
		}
	}

	public void PostMaxMonthRaiting(int max)
	{
		if(con != null && PlayerPrefs.GetInt("POST_RAITING_MONTH_MAX",0)==1)
		{
			con.Send("NEW_MAX_MONTH_RAITING", Settings.GetMaxRatingMonth());
		}
	}

	public void PostMaxWeekRaiting(int max)
	{
		if(con != null && PlayerPrefs.GetInt("POST_RAITING_WEEK_MAX",0)==1)
		{
			con.Send("NEW_MAX_WEEK_RAITING", Settings.GetMaxRatingWeek());
		}
	}

	public void GetWeekRainting()
	{
		if(con != null)
		{
			con.Send("LOAD_WEEK_RAITING");
		}
	}

	public void GetMonthRainting()
	{
		if(con != null)
		{
			con.Send("LOAD_MONTH_RAITING");
		}
	}

	public void GetMaxRainting()
	{
		if(con != null)
		{
			con.Send("LOAD_MAX_RAITING");
		}
	}
	
	/// <summary>
	/// Starts loading the scene but holds back activation until changeScene allows it.
	/// </summary>
	private IEnumerator loadScene(string sceneName) {
		async = SceneManager.LoadSceneAsync (sceneName);
		async.allowSceneActivation = false;
		yield return async;
	}

	private void changeScene()
	{
		async.allowSceneActivation = true;
	}

	 /// <summary>
	 /// Reports the daily bonus values only when DAILY_CHIPS is nonzero and a connection exists.
	 /// </summary>
	 public void SyncBonus()
	 {
		 if(PlayerPrefs.GetInt("DAILY_CHIPS",0)!=0 && con != null)
		 {
			 con.Send("BONUS_RECEIVED", PlayerPrefs.GetInt("DAILY_CHIPS", 0),
			           PlayerPrefs.GetInt("DAILY_EXTRA_DOUBLE", 0),
			           PlayerPrefs.GetInt("DAILY_EXTRA_SIX", 0),
			           PlayerPrefs.GetInt("DAILY_EXTRA_UNFARKLE", 0)
			           );
		 }
	 }

	 /// <summary>
	 /// Sends only over a live connection. Otherwise the hint count is dropped.
	 /// </summary>
	 internal void SendHint(int CountHints)
	 {
	 	if (con != null && con.Connected)
		   con.Send("HINTS", CountHints);
	 }
}
