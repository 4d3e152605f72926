/*
 * Gives the object its own Canvas with override sorting at order 1 while enabled, and removes the
 * Canvas when disabled; both steps run only when mType is LevelStatBtnBoxOrder, and None does
 * nothing.
 */
using UnityEngine;

/// <summary>
/// 启用时给物体加上Canvas以调整渲染层级，禁用时移除
/// </summary>
public class CanvasUtilHelper : MonoBehaviour
{
	public CanvasUtilType mType;

	void OnEnable()
	{
		switch (mType) {
		case CanvasUtilType.LevelStatBtnBoxOrder:
			SetCanvasOrder();
			break;
		case CanvasUtilType.None:
		default:
			break;
		}
	}

	void OnDisable()
	{
		switch (mType) {
		case CanvasUtilType.LevelStatBtnBoxOrder:
			RemoveCanvas();
			break;
		case CanvasUtilType.None:
		default:
			break;
		}
	}

	void SetCanvasOrder()
	{
		// When a Canvas is already present, nothing is added, so that Canvas keeps its own sorting
		// settings.
		if (gameObject.GetComponent<Canvas>() == null) {
			gameObject.AddComponent<Canvas>();
			gameObject.GetComponent<Canvas>().overrideSorting = true;
			gameObject.GetComponent<Canvas>().sortingOrder = 1;
		}
	}

	void RemoveCanvas()
	{
		// Destroys whichever Canvas is on the object, whether or not SetCanvasOrder added it.
		if (gameObject.GetComponent<Canvas>() != null) {
			Destroy(gameObject.GetComponent<Canvas>());
		}
	}

	public enum CanvasUtilType
	{
		LevelStatBtnBoxOrder = 0,
		None = 1,
	}
}
