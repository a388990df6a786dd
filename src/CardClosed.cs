/*
 * Turns a card face up (its UnclosedSprite) or face down (the back sprite).
 */
using UnityEngine;

public class CardClosed : MonoBehaviour {

	public Sprite UnclosedSprite;
	public Sprite ClosedSprite;

	public void Open() {
		GetComponent<SpriteRenderer> ().sprite = UnclosedSprite;
	}

	public void Close() {
		GetComponent<SpriteRenderer> ().sprite = ClosedSprite;
	}
}
