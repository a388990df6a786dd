/*
 * Applies the inspector-set sorting layer and order to this object's renderer once at start.
 */
using UnityEngine;

public class TextVisibility : MonoBehaviour {
	public string LayerName;
	public int SortingOrder;

	void Start () {
		GetComponent<Renderer>().sortingLayerName = LayerName;
		GetComponent<Renderer>().sortingOrder = SortingOrder;
	}
}
