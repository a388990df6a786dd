/*
 * Builds the leaderboard screen. Start subscribes to StartConnectionScript's MaxRaitingReceived
 * event, shows the progress bar and asks for the weekly rating. Each event that arrives is parsed
 * into rows, one item prefab is created per row under grid, and the bar is hidden. The week, month
 * and max toggles all clear the current rows first and rely on that same event for the answer, so
 * the items list must hold every row created since the last clear.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class LeadersGameManager : MonoBehaviour
{
    public GameObject item;
    public GameObject ProgressBar;
    public GameObject grid;
    List<GameObject> items = new List<GameObject>();

    /// <summary>
    /// One parsed leaderboard row; any field absent from the JSON stays null.
    /// </summary>
    class RaitingClass
    {
        public int Number { get; set; }

        public string Login { get; set; }

        public string Score { get; set; }

        public string FBCode { get; set; }
    }

    void Start()
    {
        if (StartConnectionScript.instance)
        {
            StartConnectionScript.instance.MaxRaitingReceived += RaitingReceived;
        }   
        ProgressBar.SetActive(true);
        if (StartConnectionScript.instance) { StartConnectionScript.instance.GetWeekRainting(); }
    }

    void OnDisable()
    {
        if (StartConnectionScript.instance)
        {
            // Matches the subscription in Start so the event stops calling this manager once it is
            // disabled.
            StartConnectionScript.instance.MaxRaitingReceived -= RaitingReceived;
        }   
    }

    void RaitingReceived(object sender, MaxRaitingEventArgs e)
    {
        List<RaitingClass> res = DeserializeRaitingList(e.JSONString);
        foreach (RaitingClass rc in res)
        {
            GameObject g = (GameObject)Instantiate(item, Vector3.zero, Quaternion.identity);
            // The rank is prefixed to the login, so Number 3 with login "player" gives "3.
            // player".
            g.GetComponent<RaitingItemScript>().SetItem(string.Format("{0}. {1}", rc.Number, rc.Login), rc.Score, rc.FBCode);   
            g.transform.SetParent(grid.transform);
            g.transform.localScale = Vector3.one;
            items.Add(g);
        }
        ProgressBar.SetActive(false);
    }

    /// <summary>
    /// Expects a JSON object whose keys are consecutive indices "0", "1" and so on, each holding
    /// one row object. The rank is the index plus one, so {"0":{...},"1":{...}} yields ranks 1 and
    /// 2.
    /// </summary>
    List<RaitingClass> DeserializeRaitingList(string jsonInput)
    {
        List<RaitingClass> list = new List<RaitingClass>();
        var dict = Json.Deserialize(jsonInput) as Dictionary<string, object>;
        for (int i = 0; i < dict.Count; i++)
        {
            var entry = dict[i.ToString()] as Dictionary<string, object>;
            RaitingClass rc = new RaitingClass();
            rc.Number = i + 1;
            object resLogin;
            if (entry.TryGetValue("login", out resLogin))
            {
                rc.Login = resLogin.ToString();
            }
            object resRaiting;
            if (entry.TryGetValue("raiting", out resRaiting))
            {
                rc.Score = resRaiting.ToString();
            }
            object resFBCode;
            if (entry.TryGetValue("fb_code", out resFBCode))
            {
                rc.FBCode = resFBCode.ToString();
            }
            list.Add(rc);
        }
        return list;
    }

    public void BackToMenu()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
    }

    /// <summary>
    /// Rows are cleared and the bar is shown on any toggle change, but a new request goes out only
    /// when this toggle is turned on.
    /// </summary>
    public void LoadWeekRaiting(UnityEngine.UI.Toggle tog)
    {
        ProgressBar.SetActive(true);
        foreach (var ig in items)
        {
            Destroy(ig);
        }
        items = new List<GameObject>();
        if (StartConnectionScript.instance && tog.isOn) { StartConnectionScript.instance.GetWeekRainting(); }
    }

    public void LoadMonthRaiting(UnityEngine.UI.Toggle tog)
    {
        ProgressBar.SetActive(true);
        foreach (var ig in items)
        {
            Destroy(ig);
        }
        items = new List<GameObject>();
        if (StartConnectionScript.instance && tog.isOn) { StartConnectionScript.instance.GetMonthRainting(); }
    }

    public void LoadMaxRaiting(UnityEngine.UI.Toggle tog)
    {
        ProgressBar.SetActive(true);
        foreach (var ig in items)
        {
            Destroy(ig);
        }
        items = new List<GameObject>();

        if (StartConnectionScript.instance && tog.isOn) { StartConnectionScript.instance.GetMaxRainting(); }
    }
}
