/*
 * Sets the sorting order of this object's Canvas and Renderer, whichever exist, to the target
 * canvas's order plus offset. For example, 5 plus 1 gives 6. This runs on Start and on every
 * enable.
 */
using UnityEngine;

public class SortingOrderOffset : MonoBehaviour {
	public Canvas target;
	public int offset = 1;

	void Start () {
		OverrideSortingOrder ();
	}

	void OnEnable() {
		OverrideSortingOrder ();
	}

	void OverrideSortingOrder() {
		var canvas = GetComponent<Canvas>();
		if (canvas != null)
		{
			canvas.sortingOrder = target.sortingOrder + offset;
		}
		var render = GetComponent<Renderer>();
		if (render != null) {
			render.sortingOrder = target.sortingOrder + offset;
		}
		
	}
}
