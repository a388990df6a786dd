using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a card's value, colour and pack or table state, and plays a short blink on its sprite when
/// a hint points at it.
/// </summary>
public class CardInformation : MonoBehaviour {
	public int range;
	public int color;
	public GameObject fundament;
	public int PackNumber;

	public bool IsPack;
	public bool IsPlace;

	public bool IsTarget;

	private SpriteRenderer srHint;

	public Color32 HintColor = new Color32(180,180,180,255);

	// Use this for initialization
	void Start () {
		srHint = GetComponent<SpriteRenderer> ();
	}

	public void HintAnimation()
	{
		StartCoroutine (HintAnim ());
	}

	/// <summary>
	/// Five 0.1 second steps alternate between normal size and 10 percent larger with the HintColor
	/// tint. The last step (i = 4) is normal, so the card ends at its original scale and white.
	/// </summary>
	IEnumerator HintAnim() {

		Vector3 scale = transform.localScale;

		for(int i=0;i<5;i++){
			
			if(i%2==0){
				transform.localScale = scale;
				srHint.color = Color.white;
			}else{
				transform.localScale = scale * 1.1f;
				srHint.color = HintColor;
			}

			yield return new WaitForSeconds (0.1f);
		}

	}

}
