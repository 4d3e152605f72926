/*
 * Keeps the Image's height (or its width when isY is false) equal to the Text's size plus a fixed
 * offset. The resize runs again each time keepFontSizeRight fires after a language change. The
 * offset is measured once in Start unless it was set in the Inspector. Each resize waits two
 * end-of-frame yields so the Text layout has settled before its size is read.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// UI图片组件和该组件挂再一起
/// </summary>
[RequireComponent(typeof(Image))]
public class ControlImageH : MonoBehaviour
{

	/// <summary>
	/// 对应UI图片大小一致的Text组件
	/// </summary>
	public Text text;

	/// <summary>
	/// 对应Text的RactTransform组件
	/// </summary>
	private RectTransform textRect;

	/// <summary>
	/// 对应图片的RactTransform组件
	/// </summary>
	private RectTransform imageRect;



	/// <summary>
	/// 图片和文字的高度差,通过得到初值进行修改
	/// </summary>
	[SerializeField]
	private float distance;

	public bool isY = true;


	/// <summary>
	/// 得到Text组件的IsRactTransform组件和对应图片的RactTransform组件
	/// </summary>
	void Awake()
	{
		ChangeImageH();
		textRect = text.rectTransform;
		imageRect = GetComponent<Image>().rectTransform;
	}

	/// <summary>
	/// 注册语言切换回调并更新图片大小
	/// </summary>
	void Start()
	{
		InitLanguage.keepFontSizeRight += ChangeImageH;
		//计算distance
		if (distance < 0.01f && distance > -0.01f) {
			// Reached only when distance is within ±0.01 of zero, which counts as unset. E.g. an
			// image height of 80 and a text height of 50 store 30, so from then on the image
			// becomes the text height + 30.
			if (isY) {
				distance = imageRect.sizeDelta.y - textRect.sizeDelta.y;
			} else {
				distance = imageRect.sizeDelta.x - textRect.sizeDelta.x;
			}
		}
		if (gameObject.activeInHierarchy) {
			StartCoroutine(UpdateSize());
		}
	}

	IEnumerator UpdateSize()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (isY) {
			imageRect.sizeDelta = new Vector2(imageRect.sizeDelta.x, textRect.sizeDelta.y + distance);
		} else {
			imageRect.sizeDelta = new Vector2(textRect.sizeDelta.x + distance, imageRect.sizeDelta.y);
		}
		StopCoroutine("UpdateSize");
	}

	void ChangeImageH()
	{
		imageRect = GetComponent<Image>().rectTransform;
		if (imageRect.gameObject.activeSelf && gameObject.activeInHierarchy) {
			StartCoroutine(UpdateSize());
		}
	}

	void OnDestroy()
	{
		InitLanguage.keepFontSizeRight -= ChangeImageH;
	}

}
