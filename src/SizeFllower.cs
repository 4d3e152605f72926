/*
 * Every frame, sizes this object's RectTransform to the target's rect plus fixed padding sums,
 * keeping its current anchors.
 */
using UnityEngine;

public class SizeFllower : MonoBehaviour {

	public RectTransform target;
	public float paddingHorizontalSum;
	public float paddingVerticalSum;

	private RectTransform rectTransform;


	private float targetWidth;
	private float targetHeight;
	void Awake(){
		rectTransform = GetComponent<RectTransform>();
	}
	// Update is called once per frame
	void Update () {
		targetHeight = target.rect.height;
		targetWidth = target.rect.width;

		// A 100-wide target with paddingHorizontalSum 20 gives a width of 120, since the sum is
		// added once to the whole width.
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetWidth+paddingHorizontalSum);
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, targetHeight+paddingVerticalSum);
	}
}
