/*
 * Closes the dialog: the button handler runs a coroutine that plays the hide clip and click sound,
 * then deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class EpisodeCompletedDialog : MonoBehaviour {
	public GameObject tipCanvasAnimObject;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void CloseBtnOnClick()
	{
		StartCoroutine(this.OkBtnOnClick());
	}

	IEnumerator OkBtnOnClick()
	{
		tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
		ZalvoRo.SoundControl.Instance.PlayButtonClick();
		// Deactivating only after this wait lets the hide clip finish.
		yield return new WaitForSeconds(ZalvoRo.CommonDefine.hideTipCanvasAnimWaitSec);
		gameObject.SetActive(false);
	}
}
