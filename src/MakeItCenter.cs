/*
 * Resizes a panel after its text height changes. At the end of the frame it grows the image by the
 * change in text height and moves allParent by half that amount so the panel stays centered. It
 * then pushes btn down by the full amount and fires follow so that subscribed objects reposition.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public delegate void FollowButtonMove();
 /// <summary>
 /// 把UI望中心点移动的脚本
 /// </summary>
[RequireComponent(typeof(Image))]
public class MakeItCenter : MonoBehaviour {

	/// <summary>
	/// UI图片上绑定的文本
	/// </summary>
	public Text text;
	public GameObject btn;

	private Image image;
	public Transform allParent;
	/// <summary>
	/// 记录UI图片的Text高
	/// </summary>
	public float oldTextH;
	/// <summary>
	/// 记录UI图片旧的宽、高
	/// </summary>
	Vector2 oldImageV;

	/// <summary>
	/// 跟随柴联的方法
	/// </summary>
	public FollowButtonMove follow;


	void Awake()
	{
		image = GetComponent<Image>();
		oldImageV = new Vector2(image.GetComponent<RectTransform>().sizeDelta.x,image.GetComponent<RectTransform>().sizeDelta.y);
	}
		
	/// <summary>
	/// 这个函数是公用的	
	/// </summary>
	public void Show()
	{
		StartCoroutine(MakeThisCenter());	
	}

	IEnumerator MakeThisCenter()
	{
		yield return new WaitForEndOfFrame();
		//如果某一项文本高度改变了这里就获取到了
		float distance = -text.rectTransform.rect.y - oldTextH;
		allParent.localPosition = new Vector3(0, - 96 + distance / 2, 0);
		//给UI图片和底下的按钮重新赋值
		image.GetComponent<RectTransform>().sizeDelta = new Vector2(oldImageV.x, distance + oldImageV.y );
		btn.transform.localPosition = new Vector3(0, -294 - distance, 0);

		if (follow != null) {
			follow();
		} else {
			Debug.LogWarning("MakeItCenter follow delegate is null");
		}
	}
}
