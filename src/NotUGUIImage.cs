/*
 * Copies the Image's sprite onto the SpriteRenderer at Start and again on each keepFontSizeRight
 * callback, so the SpriteRenderer shows whatever sprite the Image holds after a language change.
 * The subscription is removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 给没有挂UGUI组件的图片调整图片大小
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Image))]
public class NotUGUIImage : MonoBehaviour {

	/// <summary>
	/// 没有挂UGUI图片的SpriteRenderer组件
	/// </summary>
	SpriteRenderer stopSprite;
	/// <summary>
	/// 之前挂UGUI图片的Image组件
	/// </summary>
	Image stopImage;

	void Awake()
	{
		stopSprite = GetComponent<SpriteRenderer>();
		stopImage = GetComponent<Image>();
	}

	void Start()
	{
		InitLanguage.keepFontSizeRight += ChangeImage;
		ChangeImage();
	}

	/// <summary>
	/// 修改图片
	/// </summary>
	void ChangeImage()
	{
		stopSprite.sprite = stopImage.sprite;
	}

	void OnDestroy()
	{
		InitLanguage.keepFontSizeRight -= ChangeImage;
	}
}
