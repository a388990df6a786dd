/*
 * Glides a card to a target position over the following frames. MovedEnd is true whenever the card
 * is not gliding, also before its first move.
 */
using UnityEngine;

public class CardBeautyMove : MonoBehaviour {

	public bool MovedEnd = true;

	Vector3 target;
	float speed;

	public void Move(Vector3 target, float speed) {
		this.target = target;
		this.speed = speed;
		MovedEnd = false;
	}

	void Update () {
		if (MovedEnd)
			return;

		transform.position = Vector3.MoveTowards (transform.position, target, speed * Time.deltaTime);
		if (transform.position == target) {
			transform.position = target;
			MovedEnd = true;
		}
	}
}
