/*
 * Shows one of three language variants of an object at start. The variant matching Settings.LANG
 * is activated and the other two are deactivated. If LANG matches none of the three codes, every
 * object keeps its scene state.
 */
using UnityEngine;

public class Localize : MonoBehaviour {

	public GameObject Object_ENG;
	public GameObject Object_UA;
	public GameObject Object_RU;

	// Use this for initialization
	void Start () {
		if (Settings.LANG == "ENG") {
			// Each referenced object must carry a Renderer, or GetComponent returns null and this
			// line throws.
			Object_UA.GetComponent<Renderer>().gameObject.SetActive(false);
			Object_RU.GetComponent<Renderer>().gameObject.SetActive(false);
			Object_ENG.GetComponent<Renderer>().gameObject.SetActive(true);
		} else if (Settings.LANG == "UA") {
			Object_ENG.GetComponent<Renderer>().gameObject.SetActive(false);
			Object_RU.GetComponent<Renderer>().gameObject.SetActive(false);
			Object_UA.GetComponent<Renderer>().gameObject.SetActive(true);
		} else if (Settings.LANG == "RU") {
			Object_ENG.GetComponent<Renderer>().gameObject.SetActive(false);
			Object_UA.GetComponent<Renderer>().gameObject.SetActive(false);
			Object_RU.GetComponent<Renderer>().gameObject.SetActive(true);
		}
	}
}
