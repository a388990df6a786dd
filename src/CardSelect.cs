/*
 * Forwards a tap on a table card to GameManager. Cards that are the target, are in the pack or
 * lack card data are ignored, and a win is checked only after a successful selection.
 */
using UnityEngine;

public class CardSelect : MonoBehaviour {

	public bool IsSelected;

	public void OnMouseDown() {
		
		if (!GetComponent<CardInformation>())
			return;
		
		// if card is the target
		if (GetComponent<CardInformation> ().IsTarget)
			return;
		
		// if card now in pack
		if (GetComponent<CardInformation> ().IsPack)
			return;

		if (GameManager.instance == null)
			return;

		if (GameManager.instance.CardSelect (this)) {
			GameManager.instance.CheckWin ();
		}
	}

	internal void UnCheck()
	{
		IsSelected = false;
		GetComponent<SpriteRenderer> ().color = Color.white;
	}
}
