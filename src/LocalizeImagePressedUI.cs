/*
 * At start, this replaces the sprite state of the Button on this object with one whose pressed
 * sprite matches Settings.LANG.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImagePressedUI : MonoBehaviour {

	public Sprite SpritePressedENG;
	public Sprite SpritePressedUA;
	public Sprite SpritePressedRU;

	// Use this for initialization
	void Start () {
		if (Settings.LANG == "ENG") {
			// A fresh SpriteState has no highlighted or disabled sprites, so after this assignment
			// only the pressed sprite remains set.
			SpriteState test = new SpriteState();
			test.pressedSprite = SpritePressedENG;
			this.GetComponent <Button>().spriteState = test;
			
		} else if (Settings.LANG == "UA") {
			SpriteState test = new SpriteState();
			test.pressedSprite = SpritePressedUA;
			this.GetComponent <Button>().spriteState = test;
			
		} else if (Settings.LANG == "RU") {
			SpriteState test = new SpriteState();
			test.pressedSprite = SpritePressedRU;
			this.GetComponent <Button>().spriteState = test;
		}
	}
}
