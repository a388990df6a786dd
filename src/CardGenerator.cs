/*
 * Builds a 52-card deck, deals 16 random cards face up into a 4 by 4 grid under the table, and
 * stacks the remaining 36 face down under the object named "pack". All dealing runs in one
 * coroutine started from Start. When IsAnimated is set, cards are dealt over several frames and
 * glide from the spawn point; otherwise each card is placed at once. The first card's measured
 * size is written to GameManager and sets the grid spacing. Once the deck list is empty, the timer
 * is started for timed games.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardGenerator : MonoBehaviour {

	public Canvas canvas;
	public GameObject table;

	public GameObject cardPrefab;
	public GameObject SpawnObject;

	public bool IsAnimated;
	public bool IsTesting;

	/// <summary>
	/// Holds the cards not yet dealt; each deal picks a random index and removes that entry, so no
	/// card is dealt twice.
	/// </summary>
	private List<Card> cards = new List<Card>();
	public GameObject origin;

	public Sprite[] cardSprites;

	public AudioClip ShuffleClip;

	/// <summary>
	/// One deck entry: range 1 to 13, with 1 used for the ace, and colour 1 to 4.
	/// </summary>
	private struct Card {
		public int range;
		public int colour;
	}


	void Start () {
		IsTesting = Settings.IsTesting;
		StartCoroutine (GenerateCards());
	}

	IEnumerator GenerateCards() {

		yield return new WaitForSeconds (0.1f);

		if (IsAnimated) {
			AudioScript.instance.PlaySound (ShuffleClip);
		}

		// Builds 4 colours times 13 ranges. The inner loop shifts range up by one and wraps 14 to
		// 1, so each colour gets 2 through 13 and then the ace with value 1.
		for (int colour = 0; colour < 4; colour++) {
			for (int range = 1; range < 14; range++) {

				Card card = new Card ();
				card.colour = (colour + 1);
				card.range = (range + 1 == 14) ? 1 : (range + 1);

				cards.Add (card);
			}
		}
		

		// SPAWN POSITION
		Vector3 instPos = SpawnObject.transform.position;

		// FIRST CARD
		float card_width = 0;
		float card_height = 0;
		GameObject firstCard = Instantiate (cardPrefab, instPos, Quaternion.identity) as GameObject;

		int index_first = Random.Range (0, cards.Count);
		int range_first = cards [index_first].range;
		int colour_first = cards [index_first].colour;

		// set range
		firstCard.GetComponent<CardInformation> ().range = range_first;
		firstCard.GetComponent<CardInformation> ().color = colour_first;

		// parent child setting
		firstCard.transform.SetParent (table.transform);
		firstCard.transform.localScale = new Vector3 (1, 1, 1);

		// open card
		firstCard.GetComponent<CardClosed> ().Open ();
		// The sprite index treats the ace as 14, so sprites run from 2 to ace in blocks of four
		// colours. A 2 of colour 1 gives (2-2)*4+0 = 0, and an ace of colour 4 gives (14-2)*4+3 =
		// 51.
		firstCard.GetComponent<SpriteRenderer> ().sprite = cardSprites [(((range_first == 1) ? 14 : range_first) - 2) * 4 + colour_first - 1];
		firstCard.GetComponent<CardClosed> ().UnclosedSprite = cardSprites [(((range_first == 1) ? 14 : range_first) - 2) * 4 + colour_first - 1];


		// Ranges 10 to 13 are stored times ten (13 becomes 130) only after the sprite is chosen,
		// so the sprite lookup uses the 1 to 13 value; the grid and pack deals do the same.
		if (range_first >= 10) {
			firstCard.GetComponent<CardInformation> ().range = range_first * 10;
		}


		// first card position
		// Width and height include a 3 percent gap and the card's world scale, and are also stored
		// on GameManager.
		card_width = GameManager.instance.CardWidth = firstCard.GetComponent<RectTransform> ().sizeDelta.x * 1.03f * firstCard.transform.lossyScale.x;
		card_height = GameManager.instance.CardHeight = firstCard.GetComponent<RectTransform> ().sizeDelta.y * 1.03f * firstCard.transform.lossyScale.y;

		// Columns start 1.5 card widths left of x zero, so the four columns sit at -1.5, -0.5, 0.5
		// and 1.5 widths, with z at -0.1.
		float first_x = -card_width * 2 * 0.75f;
		Vector3 first_pos = Vector3.zero;
		first_pos.x = first_x;
		first_pos.y = origin.transform.position.y;
		first_pos.z = -0.1f;

		// Animated cards start at the spawn point and move to their slot; otherwise they are
		// placed directly.
		if (IsAnimated) {
			yield return new WaitForSeconds (0.05f);
			firstCard.GetComponent<CardBeautyMove> ().Move (first_pos, 10);
		} else {
			firstCard.transform.position = first_pos;
		}

		// Removing by value is enough because every colour and range pair occurs once in the list.
		cards.Remove (cards[index_first]);

		// Fills the other 15 grid cells row by row; each row sits one card height below the one
		// before, measured down from origin's y.
		for (int row = 0; row < 4; row++) {
			float start_y = row * card_height;
			for (int col = 0; col < 4; col++) {
				if (row == 0 && col == 0)
					continue;

				int index = Random.Range (0, cards.Count);
				int range = cards [index].range;
				int colour = cards [index].colour;

				Vector3 pos = Vector3.zero;
				pos.x = origin.transform.position.x;
				pos.y = origin.transform.position.y;
				pos.x = -card_width * 2 * 0.75f + col * card_width;
				pos.y -= start_y;
				pos.z = -0.1f;

				GameObject newCard;
				if (IsAnimated) {
					newCard = Instantiate (cardPrefab, instPos, Quaternion.identity) as GameObject;
				} else {
					newCard = Instantiate (cardPrefab, pos, Quaternion.identity) as GameObject;
				}
				newCard.GetComponent<CardInformation> ().range = range;
				newCard.GetComponent<CardInformation> ().color = colour;
				newCard.transform.SetParent (table.transform);


				newCard.GetComponent<CardClosed> ().Open ();
				newCard.transform.localScale = new Vector3 (1, 1, 1);
				newCard.GetComponent<SpriteRenderer> ().sprite = cardSprites [(((range == 1) ? 14 : range) - 2) * 4 + colour - 1];
				newCard.GetComponent<CardClosed> ().UnclosedSprite = cardSprites [(((range == 1) ? 14 : range) - 2) * 4 + colour - 1];


				if (range >= 10) {
					newCard.GetComponent<CardInformation> ().range = range * 10;
				}

				// Fallback measurement that runs only if the first card measured a width of zero.
				if (card_width == 0) {
					card_width = GameManager.instance.CardWidth = newCard.GetComponent<RectTransform> ().sizeDelta.x * 1.03f * newCard.transform.lossyScale.x;
					card_height = GameManager.instance.CardHeight = newCard.GetComponent<RectTransform> ().sizeDelta.y * newCard.transform.lossyScale.y;
				}

				if (IsAnimated) {
					yield return new WaitForSeconds (0.05f);
					newCard.GetComponent<CardBeautyMove> ().Move (pos, 10);
				}

				cards.Remove (cards[index]);
			}
		}

			// The remaining 36 cards go face down into the pack; number becomes PackNumber 0, 1, 2
			// and so on in deal order.
			GameObject pack = GameObject.Find ("pack");

				int number = -1;

				// The loop ends only when the deck list runs empty, after the last pack card is
				// removed.
				while (true) {
					int index = Random.Range (0, cards.Count);
					number = number + 1;
					int range = cards [index].range;
					int color = cards [index].colour;

					GameObject newCard;
					if (IsAnimated) {
						newCard = Instantiate (cardPrefab, instPos, Quaternion.identity) as GameObject;
					} else {
						newCard = Instantiate (cardPrefab, pack.transform.position, Quaternion.identity) as GameObject;
					}

					// set range
					newCard.GetComponent<CardInformation> ().range = range;
					newCard.GetComponent<CardInformation> ().color = color;
				newCard.GetComponent<CardInformation> ().PackNumber = number;
				newCard.GetComponent<CardInformation> ().IsPack = true;
					newCard.name = "CardPrefab";

					newCard.GetComponent<SpriteRenderer> ().sprite = cardSprites [(((range == 1) ? 14 : range) - 2) * 4 + color - 1];
					newCard.GetComponent<CardClosed> ().UnclosedSprite = cardSprites [(((range == 1) ? 14 : range) - 2) * 4 + color - 1];

					if (range >= 10) {
						newCard.GetComponent<CardInformation> ().range = range * 10;
					}

					// Non-animated cards are closed and parented at once; animated ones are closed
					// and parented after their short delay, when their move starts.
					if (!IsAnimated) {
						newCard.GetComponent<CardClosed> ().Close ();
						newCard.transform.SetParent (pack.transform);
						newCard.transform.localScale = new Vector3 (1, 1, 1);
					}

					Vector3 pos = pack.transform.position;
					// Each later pack card gets a lower z: card 0 is offset by -0.1 and card 35 by
					// -3.6.
					pos.z -= 0.1f * (number + 1);
				
					if (IsAnimated) {
						yield return new WaitForSeconds (0.02f);
						newCard.GetComponent<CardClosed> ().Close ();
						newCard.GetComponent<CardBeautyMove> ().Move (pos, 10);
						newCard.transform.SetParent (pack.transform);
						newCard.transform.localScale = new Vector3 (1, 1, 1);
					} else {
						newCard.transform.position = pos;
					}

					cards.Remove (cards [index]);

					// StartTimer is called once, right after the last pack card is dealt.
					if (cards.Count == 0) {
					if (Settings.IsTimeGame) {
						GameManager.instance.StartTimer ();
					}
						break;
					}
				}
	}
}
