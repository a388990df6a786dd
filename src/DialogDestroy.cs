/*
 * Removes the dialog's GameObject, with its children, when Delete is called.
 */
using UnityEngine;

public class DialogDestroy : MonoBehaviour {

	public void Delete() {

		Destroy (gameObject);

	}

}
