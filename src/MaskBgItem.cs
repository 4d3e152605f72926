/*
 * Keeps the teaching manager's mask-visible flag in step with whether this object is active, and
 * on Android lets the back key end the teaching when no tip is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ZalvoRo;

public class MaskBgItem : MonoBehaviour {
	void Start () {
	}

	void OnEnable () {
		if (TeachManager.Instance != null) {
			TeachManager.Instance.isMaskVisible = true;
		}
	}

	void OnDisable () {
		if (TeachManager.Instance != null) {
			TeachManager.Instance.isMaskVisible = false;
		}
	}

	void Update () {
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape)) {
			if (ZalvoRo.GameData.Instance.isShowTip == false) {
				TeachManager.Instance.SetTeachEnd ();
			}
		}
	}
}
