/*
 * Lets an object hand out its previous and next Unity Object neighbours.
 */
using UnityEngine;

public interface DoubleLink {
	
	Object GetPrev ();
	
	Object GetNext ();
	
}
