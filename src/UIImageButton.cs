using UnityEngine;

/// <summary>
/// Has no behaviour; it can sit on objects only as a marker.
/// </summary>
public class UIImageButton : MonoBehaviour {


	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
