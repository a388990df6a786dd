/*
 * At start, this sets the text of this object's UI Text to the string for Settings.LANG. With any
 * other code, the text set in the scene stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeTextUI : MonoBehaviour {

	public string TitleENG;
	public string TitleUA;
	public string TitleRU;
	
	// Use this for initialization
	void Start () {
		if (Settings.LANG == "ENG") {
			// A backslash followed by n, as typed in the inspector, becomes a real line break, so
			// A\nB shows on two lines.
			this.GetComponent<Text>().text = TitleENG.Replace("\\n", System.Environment.NewLine);
		}
		else if (Settings.LANG == "UA") {
			this.GetComponent<Text>().text = TitleUA.Replace("\\n", System.Environment.NewLine);
		}
		else if (Settings.LANG == "RU") {
			this.GetComponent<Text>().text = TitleRU.Replace("\\n", System.Environment.NewLine);
		}
	}
}
