/*
 * Shows the hint count stored under the PlayerPrefs key "HCNT" on this object's TextMesh. Clicking
 * opens a buy-hints dialog under "CanvasUI". HintPressed spends one hint and reports the new count
 * through StartConnectionScript when that exists. Start and OnEnable both reload the count, and
 * the static instance points at the latest copy to run either.
 */
using UnityEngine;

public class HintSctipt : MonoBehaviour {
    public GameObject BuyHintsDialog;

    private TextMesh tm;
    private int CountHints;

    public static HintSctipt instance;
	// Use this for initialization
	void Start () {
        instance = this;
        CountHints = PlayerPrefs.GetInt("HCNT");
        tm = GetComponent<TextMesh>();
        tm.text = CountHints.ToString();
    }

    void OnEnable()
    {
        instance = this;
        CountHints = PlayerPrefs.GetInt("HCNT");
        tm = GetComponent<TextMesh>();
        tm.text = CountHints.ToString();
    }

    void OnMouseDown()
    {
        GameObject g = (GameObject)Instantiate(BuyHintsDialog, new Vector3(0f, 1f, 0f), Quaternion.identity);
        GameObject canvus = GameObject.Find("CanvasUI");
        g.transform.SetParent(canvus.transform);
        g.transform.localScale = new Vector3(1f, 1f, 1f);
        // Scale and position are set after parenting, so they apply relative to CanvasUI.
        g.transform.localPosition = new Vector3(0f, 0f, -20f);
    }

    internal int GetHints()
    {
        return PlayerPrefs.GetInt("HCNT");
    }

    internal void HintPressed()
    {
        PlayerPrefs.SetInt("HCNT", PlayerPrefs.GetInt("HCNT") - 1);
        CountHints = PlayerPrefs.GetInt("HCNT");
        // Only the shown and sent count is clamped at zero; the stored value keeps the decrement,
        // so a stored 0 becomes -1 in PlayerPrefs but shows 0.
        if(CountHints <= 0){
            CountHints = 0;
        }
        if (tm == null)
        {
            tm = GetComponent<TextMesh>();
        }
        tm.text = CountHints.ToString();
        if (StartConnectionScript.instance){
            StartConnectionScript.instance.SendHint(CountHints);
        }
    }

    internal void UpdateHints(int p)
    {
        CountHints = PlayerPrefs.GetInt("HCNT");
        // tm is looked up here when it is null, so this works even if it is called before Start or
        // OnEnable have run.
        if (tm == null)
        {
            tm = GetComponent<TextMesh>();
        }
        tm.text = CountHints.ToString();
    }
}
