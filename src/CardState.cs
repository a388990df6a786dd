using UnityEngine;

/// <summary>
/// Where a card stood before a move: its parent and its position.
/// </summary>
public class CardState {
	public CardInformation Card;
	public Transform Parent;
	public Vector3 StartPosition;
}
