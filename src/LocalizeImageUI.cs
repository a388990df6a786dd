/*
 * At start, this sets the sprite of this object's UI Image to the variant for Settings.LANG. With
 * any other code, the sprite set in the scene stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImageUI : MonoBehaviour {
	
	public Sprite SpriteENG;
	public Sprite SpriteUA;
	public Sprite SpriteRU;

	// Use this for initialization
	void Start () {
		if (Settings.LANG == "ENG") {
			this.GetComponent <Image>().sprite = SpriteENG;
		}
		else if (Settings.LANG == "UA") {
			this.GetComponent <Image>().sprite = SpriteUA;
		}
		else if (Settings.LANG == "RU") {
			this.GetComponent <Image>().sprite = SpriteRU;
		}
	}
}
