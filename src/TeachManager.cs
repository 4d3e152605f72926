/*
 * Runs scripted tutorials inside levels. On each level load it picks a tutorial from the level
 * number and saved "passed" flags. It darkens the screen through the background image's material,
 * whose six _MaskCull0.._MaskCull5 rectangles leave lit holes over the cells to use, and it shows
 * a pointer image, a looping finger tween and a dialog. For levels 1 to 5 the first step waits
 * until GameController's combine count is 7. After that, SwapMatchController's
 * TeachSwapEventListener calls MyChessSwaped to hide the overlay, and OnSWapFinished either shows
 * the next step, chosen by GameController.useMoves, or calls SetTeachEnd. mCurrentGuideLv and
 * mTeachType carry the active tutorial between these calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ZalvoRo;
using DG.Tweening;


public class TeachManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it holds the most recently awakened TeachManager.
	/// </summary>
	public static TeachManager Instance = null;
	public SwapMatchController swapMatchController;
	/// <summary>
	/// Holds only the last rectangle passed to SetRect, because every cell mask overwrites it.
	/// </summary>
	private Vector4 clipRect;
	/// <summary>
	/// Nomal means no level guide is active, and every guide step ignores it; LV1 to LV5 are chosen
	/// for levelId 1 to 5 in CheckNewTarget.
	/// </summary>
	public enum GuideLv {
		Nomal = 0,
		LV1,
		LV2,
		LV3,
		LV4,
		LV5,
		EndGuide
	}

	public enum TeachStatus {
		Start = 0,
		InTeach,
		EndTeach
	}

	public UnityEngine.UI.Image backgroundImage;
	public UnityEngine.UI.Image Lv1Image;
	public UnityEngine.UI.Image TargetImage;
	public UnityEngine.UI.Image TeachFingerImage;
	/// <summary>
	/// ChangeTopImage and Lv16Teach read indices 0 through 6, so the inspector list needs at least
	/// seven sprites.
	/// </summary>
	public Sprite[] TopImageList;
	public TutorialDialog TeachDialog = null;

	public GameObject mTutorObj;
	public Canvas mCanvas = null;
	public GameObject mIceCreamImages;
	public GameObject mMenuControl;

	private Material mMaterial;
	private GuideLv mCurrentGuideLv = GuideLv.Nomal;
	private TeachStatus mCurrentTeachStatus = TeachStatus.Start;
	/// <summary>
	/// A stored value of "2" marks a guide as passed; any other stored value lets CheckNewTarget
	/// show the guide again.
	/// </summary>
	private const string KeyLv1Passed = "lv1TeachPassed";
	private const string KeyLv2Passed = "lv2TeachPassed";
	private const string KeyLv3Passed = "lv3TeachPassed";
	private const string KeyLv4Passed = "lv4TeachPassed";
	private const string KeyLv5Passed = "lv5TeachPassed";
	/// <summary>
	/// Set true when any tutorial starts, and cleared in Awake and SetTeachEnd.
	/// </summary>
	public bool isInTeach = false;
	public bool isMaskVisible = false;

	/// <summary>
	/// Replaced in Awake by one ninth of the screen width, e.g. 1080 px wide gives 120, the same as
	/// this default.
	/// </summary>
	private float cellWidth = 120;
	/// <summary>
	/// Is 16 or 11 only while a special tutorial runs; SetTeachEnd uses it to choose which flag to
	/// save.
	/// </summary>
	private int mTeachType;

	void Awake () {

		// Tested before isInTeach is reset below, so a value of true set in the inspector keeps
		// the tutorial objects visible at start.
		if (!isInTeach) {
			mTutorObj.gameObject.SetActive (false);
			Lv1Image.gameObject.SetActive (false);
			TeachFingerImage.gameObject.SetActive (false);
		}
		isInTeach = false;
		isMaskVisible = false;
		Instance = this;

		mMaterial = backgroundImage.material;

		cellWidth = 0.11111111f * Screen.width;
		// Leaves the overlay's GameObject active but its image disabled, so nothing is dimmed
		// until a mask is set.
		ClearMask ();
	}

	void OnEnable() {
		// GameController.Instance must already exist when this component is enabled. SetTeachEnd
		// deactivates this object, so OnDisable stops later level loads from starting tutorials.
		GameController.Instance.OnLevelLoaded += CheckNewTarget;
	}
	void OnDisable() {
		GameController.Instance.OnLevelLoaded -= CheckNewTarget;
	}

	void OnDestroy () {
		// TeachSwapEventListener is accessed through the type, so it is static and would keep
		// calling this destroyed instance unless the handler is removed here.
		SwapMatchController.TeachSwapEventListener -= MyChessSwaped;
	}

	void SetCellMask (Vector3 position, float Width, float Height, string cellname)
	{
		// Converts a centre and size into edges. E.g. centre (540, 900) with 120×120 gives lef
		// 480, top 840, right 600, bottom 960. A zero size gives an empty rectangle, which closes
		// that hole.
		SetRect (position.x-Width/2, position.y-Height/2, position.x+Width/2, position.y+Height/2, cellname);
	}

	void SetMaskVisiable (bool visiable)
	{
		if (!backgroundImage.gameObject.activeSelf) {
			backgroundImage.gameObject.SetActive (true);
		}
		// Writes enabled only when it differs from the requested value. Because of the line above,
		// even hiding leaves the GameObject active.
		if (backgroundImage.enabled ^ visiable) {
			backgroundImage.enabled = visiable;
		}
	}

	void SetRect (float lef, float top, float right, float bottom, string cellName)
	{
		// Every rectangle turns the overlay on, including the empty ones from SetMaskAllDark. Each
		// call also passes its rectangle to swapMatchController, so after a batch the controller
		// holds the last slot's rectangle.
		SetMaskVisiable (true);
		clipRect = new Vector4 (lef, top, right, bottom);
		swapMatchController.SetClipRect (clipRect);
		mMaterial.SetVector (cellName, new Vector4 (lef, top, right, bottom));
		mMaterial.SetFloat ("_bNeedSet", 1);
		RectTransform rTransform = (RectTransform)transform;
		var worldPoint = new Vector3 (lef + (right - lef) / 2, top + (bottom - top) / 2, 0);
		Vector2 leftBottom;
		Camera camera = null;
		// A Screen Space Overlay canvas needs a null camera for
		// ScreenPointToLocalPointInRectangle; other render modes use the canvas's world camera.
		if (mCanvas.renderMode == RenderMode.ScreenSpaceOverlay) {
		} else {
			camera = mCanvas.worldCamera;
		}
		RectTransformUtility.ScreenPointToLocalPointInRectangle (rTransform, worldPoint, camera, out leftBottom);
	}

	public void ClearMask ()
	{
		SetMaskVisiable(false);
	}

	void SetViewCannotClick ()
	{

	}

	/// <summary>
	/// Runs on every OnLevelLoaded. GetTempNumber values 16 and 11 are checked before
	/// levelInfo.levelId 1 to 5, so those special tutorials take priority.
	/// </summary>
	void CheckNewTarget ()
	{
		// Activated on every level load, even when no tutorial follows.
		mTutorObj.SetActive (true);
		if (GameController.Instance != null && GameController.Instance.GetTempNumber() == 16) {
			if (ArchiveManager.GetString ("lv16TeachPassed").Equals ("2")) {
				return;
			}
			// Started by its name string, so renaming Lv16Teach without updating this string stops
			// the tutorial from running.
			StartCoroutine ("Lv16Teach");
		} else if(GameController.Instance != null && GameController.Instance.GetTempNumber() == 11) {
			//11关特殊教学
			if (ArchiveManager.GetString ("lv11TeachPassed").Equals ("2")) {
				return;
			}
			StartCoroutine (Lv11Teach ());
		}else {
			// Stays Nomal for passed guides and other levels. WaitForCombine still runs then, but
			// ShowLevelGuide matches no branch and shows nothing.
			GuideLv lv = GuideLv.Nomal;
			if (GameController.Instance.levelInfo.levelId == 1) {
				if (!ArchiveManager.GetString (KeyLv1Passed).Equals ("2")) {
					lv = GuideLv.LV1;
				}
			} else if (GameController.Instance.levelInfo.levelId == 2) {
				if (!ArchiveManager.GetString (KeyLv2Passed).Equals ("2")) {
					lv = GuideLv.LV2;
				}
			} else if (GameController.Instance.levelInfo.levelId == 3) {
				if (!ArchiveManager.GetString (KeyLv3Passed).Equals ("2")) {
					lv = GuideLv.LV3;
				}
			} else if (GameController.Instance.levelInfo.levelId == 4) {
				if (!ArchiveManager.GetString (KeyLv4Passed).Equals ("2")) {
					lv = GuideLv.LV4;
				}
			} else if (GameController.Instance.levelInfo.levelId == 5) {
				if (!ArchiveManager.GetString (KeyLv5Passed).Equals ("2")) {
					lv = GuideLv.LV5;
				}
			}
			StartCoroutine(WaitForCombine(lv));
		}
	}

	//lv16 wushu teach.
	private IEnumerator Lv16Teach (){
		yield return new WaitForSeconds (0.2f);
		// Closes all six holes first, so slots a previous tutorial opened do not stay lit.
		SetMaskAllDark ();
		isInTeach = true;
		mTeachType = 16;
		Vector3 pos8_3 = GridManager.GetScreenPoint (3,8);
		// At 1080 px width, the hole is 225 px square and centred 60 px right of and below cell
		// (3,8). A second strip at 1080×1920 is centred at (420, 1850) and sized 560×140. This
		// tutorial does not subscribe to swap events or set mCurrentGuideLv, so only SetTeachEnd,
		// through mTeachType, records it.
		SetCellMask (new Vector3(pos8_3.x + 0.055555556f * Screen.width, pos8_3.y - 0.055555556f * Screen.width, pos8_3.z), 0.20833333f * Screen.width, 0.20833333f * Screen.width, "_MaskCull0");
		SetCellMask (new Vector3(0.3888889f * Screen.width, 0.9635417f * Screen.height, 0), 0.5185185f * Screen.width, 0.12962963f * Screen.width, "_MaskCull1");
		TargetImage.gameObject.SetActive (true);
		Lv1Image.sprite = TopImageList [6];
		Lv1Image.transform.localPosition = new Vector3(-2, 192);
		Lv1Image.transform.localScale = new Vector3 (1, 1, 1);
		Lv1Image.transform.rotation = Quaternion.Euler (0, 0, 0);
		Lv1Image.GetComponent<RectTransform>().sizeDelta = new Vector2 (244, 244);
		Lv1Image.type = UnityEngine.UI.Image.Type.Sliced;
		Lv1Image.gameObject.SetActive (true);
		TeachDialog.ShowDialog (1);
	}

	private IEnumerator Lv11Teach(){
		yield return new WaitForSeconds (0.1f);
		SetMaskAllDark ();
		isInTeach = true;
		mTeachType = 11;
		SetCellMask(GridManager.GetScreenPoint (5, 8), cellWidth, cellWidth, "_MaskCull0");
		SetCellMask(GridManager.GetScreenPoint (3, 8), cellWidth, cellWidth, "_MaskCull1");
		Vector3 pos3_0 = GridManager.GetScreenPoint (3, 0);
		// At 1920 px height, each strip sits 70 px below its row-0 cell, is 50 px tall and is one
		// cell wide.
		SetCellMask(new Vector3(pos3_0.x, pos3_0.y - 0.036458332f * Screen.height, pos3_0.z), cellWidth, 0.026041666f * Screen.height, "_MaskCull2");
		Vector3 pos5_0 = GridManager.GetScreenPoint (5, 0);
		SetCellMask(new Vector3(pos5_0.x, pos5_0.y - 0.036458332f * Screen.height, pos5_0.z), cellWidth, 0.026041666f * Screen.height, "_MaskCull3");
		TargetImage.gameObject.SetActive (false);
		Lv1Image.gameObject.SetActive (false);
		mIceCreamImages.gameObject.SetActive (true);
		TeachDialog.ShowDialog (2);
	}

	IEnumerator WaitForCombine(GuideLv lv)
	{
		// Polls every frame for exact equality with 7, so the guide appears only on a frame where
		// the count is exactly 7.
		yield return new WaitUntil (
			new Func<bool>(() => GameController.Instance.GetCombine () == 7)
		);
		ShowLevelGuide (lv);
	}

	void ShowLevelGuide(GuideLv lv)
	{
		mCurrentGuideLv = lv;
		mCurrentTeachStatus = TeachStatus.Start;
		// One entry per shader slot _MaskCull0.._MaskCull5. A zero vector marks an unused slot
		// that gets an empty rectangle.
		Vector3[] ScreenVectorList = new Vector3[6];
		if (lv == GuideLv.LV1) {
			ScreenVectorList [0] = GridManager.GetScreenPoint (4, 4);
			ScreenVectorList [1] = GridManager.GetScreenPoint (4, 3);
			ScreenVectorList [2] = GridManager.GetScreenPoint (4, 5);
			ScreenVectorList [3] = GridManager.GetScreenPoint (3, 4);
			ScreenVectorList [4] = new Vector3 (0, 0, 0);
			ScreenVectorList [5] = new Vector3 (0, 0, 0);
			SetFirstTeachView (ScreenVectorList);
		} else if (lv == GuideLv.LV2) {
			ScreenVectorList [0] = GridManager.GetScreenPoint (2, 6);
			ScreenVectorList [1] = GridManager.GetScreenPoint (3, 7);
			ScreenVectorList [2] = GridManager.GetScreenPoint (3, 6);
			ScreenVectorList [3] = GridManager.GetScreenPoint (4, 6);
			ScreenVectorList [4] = GridManager.GetScreenPoint (5, 6);
			ScreenVectorList [5] = new Vector3 (0, 0, 0);
			SetFirstTeachView (ScreenVectorList);
		} else if (lv == GuideLv.LV3) {
			ScreenVectorList [0] = GridManager.GetScreenPoint (2, 8);
			ScreenVectorList [1] = GridManager.GetScreenPoint (2, 7);
			ScreenVectorList [2] = GridManager.GetScreenPoint (2, 6);
			ScreenVectorList [3] = GridManager.GetScreenPoint (2, 5);
			ScreenVectorList [4] = GridManager.GetScreenPoint (3, 7);
			ScreenVectorList [5] = GridManager.GetScreenPoint (4, 7);
			SetFirstTeachView (ScreenVectorList);
		} else if (lv == GuideLv.LV4) {
			ScreenVectorList [0] = GridManager.GetScreenPoint (2, 8);
			ScreenVectorList [1] = GridManager.GetScreenPoint (3, 8);
			ScreenVectorList [2] = GridManager.GetScreenPoint (4, 8);
			ScreenVectorList [3] = GridManager.GetScreenPoint (5, 8);
			ScreenVectorList [4] = GridManager.GetScreenPoint (1, 8);
			ScreenVectorList [5] = GridManager.GetScreenPoint (3, 7);
			SetFirstTeachView (ScreenVectorList);
		} else if (lv == GuideLv.LV5) {
			ScreenVectorList [0] = GridManager.GetScreenPoint (3, 4);
			ScreenVectorList [1] = GridManager.GetScreenPoint (4, 4);
			ScreenVectorList [2] = new Vector3 (0,0,0);
			ScreenVectorList [3] = new Vector3 (0,0,0);
			ScreenVectorList [4] = new Vector3 (0,0,0);
			ScreenVectorList [5] = new Vector3 (0,0,0);
			SetFirstTeachView (ScreenVectorList);
		}
	}

	void SetFirstTeachView (Vector3[] vectorList)
	{
		// Only level guides subscribe here; the special tutorials for levels 11 and 16 never reach
		// MyChessSwaped.
		isInTeach = true;
		// The handler is re-added every time a guide starts, and it is finally removed in OnDestroy.
		// Removing it first keeps a single subscription.
		SwapMatchController.TeachSwapEventListener -= MyChessSwaped;
		SwapMatchController.TeachSwapEventListener += MyChessSwaped;
		for (int i = 0; i < vectorList.Length; i++) {
			// Any point exactly at (0,0,0) counts as unused, so a real cell mapped to the screen
			// origin would get no hole.
			if (vectorList [i].x == 0 && vectorList [i].y == 0 && vectorList [i].z == 0) {
				SetCellMask (vectorList [i], 0, 0, "_MaskCull" + i);
			} else {
				SetCellMask (vectorList [i], cellWidth, cellWidth, "_MaskCull" + i);
			}
		}
		// Each of these three calls reads mCurrentGuideLv, which ShowLevelGuide sets before
		// calling this method.
		ChangeTopImage (mCurrentGuideLv);
		StartFingerAnim (mCurrentGuideLv);
		TeachDialog.showDialog (mCurrentGuideLv);
	}

	/// <summary>
	/// Repositions the pointer sprite for the current guide and step (GameController.useMoves). If
	/// no branch matches, the image stays active with its previous sprite and transform. LV1 and
	/// LV2 do not reset rotation, so a rotation left by LV3 or LV4 would carry over.
	/// </summary>
	void ChangeTopImage(GuideLv lv){
		Lv1Image.gameObject.SetActive (true);
		switch (lv) {
		case GuideLv.LV1:
			Lv1Image.sprite = TopImageList [0];
			Lv1Image.transform.localPosition = new Vector3 (-59, -202, 0);
			Lv1Image.transform.localScale = new Vector3 (1, 1, 1);
			break;
		case GuideLv.LV2:
			if (GameController.Instance.useMoves == 0) {
				Lv1Image.sprite = TopImageList[1];
				Lv1Image.transform.localPosition = new Vector3(-56, 82);
				Lv1Image.transform.localScale = new Vector3(1, 1, 1);
				Lv1Image.SetNativeSize();
			} else {
				Lv1Image.sprite = TopImageList[2];
				Lv1Image.transform.localPosition = new Vector3(-4, 82);
				Lv1Image.transform.localScale = new Vector3(1, 1, 1);
				Lv1Image.SetNativeSize();
			}
			break;
		case GuideLv.LV3:
			if (GameController.Instance.useMoves == 0) {
				Lv1Image.sprite = TopImageList[3];
				Lv1Image.transform.localPosition = new Vector3(-110, 135);
				Lv1Image.transform.localScale = new Vector3(1, 1, 1);
				Lv1Image.SetNativeSize();
			} else if (GameController.Instance.useMoves == 1) {
				Lv1Image.sprite = TopImageList[0];
				Lv1Image.transform.localPosition = new Vector3(-225, -86);
				Lv1Image.transform.localScale = new Vector3(1, 1, 1);
				Lv1Image.transform.rotation = Quaternion.Euler (0, 0, 270);
				Lv1Image.SetNativeSize();
			} else if (GameController.Instance.useMoves == 2) {
				Lv1Image.sprite = TopImageList[4];
				Lv1Image.transform.localPosition = new Vector3(220, 27);
				Lv1Image.transform.localScale = new Vector3(1, 1, 1);
				Lv1Image.transform.rotation = Quaternion.Euler (0, 0, 0);
				Lv1Image.SetNativeSize();
			} else if (GameController.Instance.useMoves == 3) {
				Lv1Image.sprite = TopImageList[0];
				Lv1Image.transform.localPosition = new Vector3(220, -196);
				Lv1Image.transform.localScale = new Vector3(1, 1, 1);
				Lv1Image.transform.rotation = Quaternion.Euler (0, 0, 270);
				Lv1Image.SetNativeSize();
			}
			break;
		case GuideLv.LV4:
			if (GameController.Instance.useMoves == 0) {
				Lv1Image.sprite = TopImageList[5];
				Lv1Image.transform.localPosition = new Vector3(-51, 192);
				Lv1Image.transform.localScale = new Vector3(1, 1, 1);
				Lv1Image.transform.rotation = Quaternion.Euler (0, 0, 0);
				Lv1Image.SetNativeSize();
			} else if (GameController.Instance.useMoves == 1) {
				Lv1Image.sprite = TopImageList[6];
				Lv1Image.transform.localPosition = new Vector3(-56, 185);
				Lv1Image.transform.localScale = new Vector3(1, 1, 1);
				Lv1Image.transform.rotation = Quaternion.Euler (0, 0, 90);
				Lv1Image.SetNativeSize();
			}
			break;
		case GuideLv.LV5:
			if (GameController.Instance.useMoves == 0) {
				Lv1Image.sprite = TopImageList[6];
				Lv1Image.transform.localPosition = new Vector3(0, -142);
				Lv1Image.transform.localScale = new Vector3(1, 1, 1);
				Lv1Image.transform.rotation = Quaternion.Euler (0, 0, 0);
				Lv1Image.SetNativeSize();
			}
			break;
		}
	}

	void StartFingerAnim (GuideLv lv)
	{
		TeachFingerImage.gameObject.SetActive (true);
		// Default start point. It remains in place when the step has no finger branch, and the
		// finger stays shown without a new tween.
		TeachFingerImage.transform.localPosition = new Vector3 (-80, -280, 0);
		switch (lv) {
		case GuideLv.LV1:
			TeachFingerImage.transform.localPosition = new Vector3 (-80, -280, 0);
			// Moves x from -80 to 70 over one second and then jumps back, repeating forever. The
			// other steps use Yoyo, which slides back and forth between the start and the target.
			var tween = TeachFingerImage.gameObject.transform.DOLocalMoveX (70, 1).SetLoops (-1, LoopType.Restart);
			break;
		case GuideLv.LV2:
			if (GameController.Instance.useMoves == 0) {
				TeachFingerImage.transform.localPosition = new Vector3 (-80, 80, 0);
				// Each call adds another endless tween on the same transform. MyChessSwaped only
				// pauses the tweens, with DOPause.
				var tween2 = TeachFingerImage.gameObject.transform.DOLocalMoveY (-60, 1).SetLoops (-1, LoopType.Yoyo);
			} else if (GameController.Instance.useMoves == 1) {
				TeachFingerImage.transform.localPosition = new Vector3 (150, 80, 0);
				var tween2 = TeachFingerImage.gameObject.transform.DOLocalMoveY (-60, 1).SetLoops (-1, LoopType.Yoyo);
			}
			break;
		case GuideLv.LV3:
			if (GameController.Instance.useMoves == 0) {
				TeachFingerImage.transform.localPosition = new Vector3 (-180, 250, 0);
				var tween2 = TeachFingerImage.gameObject.transform.DOLocalMoveY (90, 1).SetLoops (-1, LoopType.Yoyo);
			} else if (GameController.Instance.useMoves == 1) {
				TeachFingerImage.transform.localPosition = new Vector3 (-200, -100, 0);
				var tween2 = TeachFingerImage.gameObject.transform.DOLocalMoveY (-200, 1).SetLoops (-1, LoopType.Yoyo);
			} else if (GameController.Instance.useMoves == 2) {
				TeachFingerImage.transform.localPosition = new Vector3 (240, -100, 0);
				var tween2 = TeachFingerImage.gameObject.transform.DOLocalMoveY (-200, 1).SetLoops (-1, LoopType.Yoyo);
			} else if (GameController.Instance.useMoves == 3) {
				TeachFingerImage.transform.localPosition = new Vector3 (240, -220, 0);
				var tween2 = TeachFingerImage.gameObject.transform.DOLocalMoveY (-340, 1).SetLoops (-1, LoopType.Yoyo);
			}
			break;
		case GuideLv.LV4:
			if (GameController.Instance.useMoves == 0) {
				TeachFingerImage.transform.localPosition = new Vector3 (-20, 180, 0);
				var tween2 = TeachFingerImage.gameObject.transform.DOLocalMoveY (70, 1).SetLoops (-1, LoopType.Yoyo);
			} else if (GameController.Instance.useMoves == 1) {
				TeachFingerImage.transform.localPosition = new Vector3 (-32, 180, 0);
				var tween2 = TeachFingerImage.gameObject.transform.DOLocalMoveY (70, 1).SetLoops (-1, LoopType.Yoyo);
			}
			break;
		case GuideLv.LV5:
			if (GameController.Instance.useMoves == 0) {
				TeachFingerImage.transform.localPosition = new Vector3 (-40, -200, 0);
				var tween2 = TeachFingerImage.gameObject.transform.DOLocalMoveX (50, 1).SetLoops (-1, LoopType.Yoyo);
			}
			break;
		}
	}

	void SetAlpha0(UnityEngine.UI.Image finger)
	{
		// Waits 0.6 s and then fades alpha to 0 over 0.5 s, once.
		finger.DOFade (0f, 0.5f).SetDelay (0.6f).SetLoops (1).OnComplete (delegate	
		{
		});
	}

	void SetAlpha1(UnityEngine.UI.Image finger)
	{
		// Snaps alpha to 1 in 0.01 s and then hands off to SetAlpha0, giving one flash of the
		// image.
		finger.DOFade (1f, 0.01f).SetLoops (1).OnComplete (delegate	
		{
			SetAlpha0(finger);
		});
	}



	void SetMaskAllDark ()
	{
		// Empty rectangles in all six slots leave the whole overlay dark with no holes. Through
		// SetRect this also turns the overlay on.
		SetCellMask (new Vector3(0, 0, 0), 0, 0, "_MaskCull0");
		SetCellMask (new Vector3(0, 0, 0), 0, 0, "_MaskCull1");
		SetCellMask (new Vector3(0, 0, 0), 0, 0, "_MaskCull2");
		SetCellMask (new Vector3(0, 0, 0), 0, 0, "_MaskCull3");
		SetCellMask (new Vector3(0, 0, 0), 0, 0, "_MaskCull4");
		SetCellMask (new Vector3(0, 0, 0), 0, 0, "_MaskCull5");
	}

	void MyChessSwaped ()
	{
		// Only level guides react. Nomal, which also covers the level 11 and 16 tutorials, leaves
		// the screen untouched.
		switch (mCurrentGuideLv) {
		case GuideLv.LV1:
		case GuideLv.LV2:
		case GuideLv.LV3:
		case GuideLv.LV4:
		case GuideLv.LV5:
			TeachFingerImage.gameObject.transform.DOPause ();
			TeachFingerImage.gameObject.SetActive (false);
			Lv1Image.gameObject.SetActive (false);
			SetMaskAllDark ();
			TeachDialog.DismissDialog ();
			// Must come after SetMaskAllDark, which reactivates the background object through
			// SetMaskVisiable; reversing the order would leave the dark overlay on screen.
			backgroundImage.gameObject.SetActive (false);
			break;
		}
	}

	public GuideLv GetCurrentGuideLv ()
	{
		return mCurrentGuideLv;
	}

	public TeachStatus GetCurrentTeachStatus ()
	{
		return mCurrentTeachStatus;
	}

	/// <summary>
	/// Saves "2" for the special tutorial and for the level guide. mTeachType is not reset, so
	/// later calls in the same session save its flag again.
	/// </summary>
	public void SetTeachEnd ()
	{
		if (mTeachType == 16) {
			ArchiveManager.SetString ("lv16TeachPassed", "2");
		}else if (mTeachType == 11) {
			ArchiveManager.SetString ("lv11TeachPassed", "2");
		}
		switch (mCurrentGuideLv) {
		case GuideLv.LV1:
			ArchiveManager.SetString (KeyLv1Passed, "2");
			break;
		case GuideLv.LV2:
			ArchiveManager.SetString (KeyLv2Passed, "2");
			break;
		case GuideLv.LV3:
			ArchiveManager.SetString (KeyLv3Passed, "2");
			break;
		case GuideLv.LV4:
			ArchiveManager.SetString (KeyLv4Passed, "2");
			break;
		case GuideLv.LV5:
			ArchiveManager.SetString (KeyLv5Passed, "2");
			break;
		}
		// Deactivating triggers OnDisable, which unsubscribes from OnLevelLoaded; the fields reset
		// below still run because this method does not return early.
		gameObject.SetActive (false);
		mCurrentTeachStatus = TeachStatus.EndTeach;
		mCurrentGuideLv = GuideLv.Nomal;
		isInTeach = false;
	}
	//引导交换完之后，根据关卡设置
	public void OnSWapFinished ()
	{
		Vector3[] ScreenVectorList = new Vector3[6];
		// Decides the step after a guided swap, using useMoves as the number of moves made so far.
		// LV1 shows one more highlight; LV5 ends at once.
		switch (mCurrentGuideLv) {
		case GuideLv.LV1:
			backgroundImage.gameObject.SetActive (true);
			// At 1080 px width, the highlight is centred at (420, 1850) and sized 280×140. It does
			// not call SetTeachEnd, so ending LV1 is left to other callers.
			SetCellMask (new Vector3(0.3888889f * Screen.width, 1.712963f * Screen.width, 0), 0.25925925f * Screen.width, 0.12962963f * Screen.width, "_MaskCull0");
			Lv1Image.sprite = TopImageList[6];
			Lv1Image.transform.localPosition = new Vector3(-122, 889);
			Lv1Image.GetComponent<RectTransform>().sizeDelta = new Vector2(290, 150);
			Lv1Image.gameObject.SetActive(true);
			mCanvas.gameObject.SetActive (true);
			TeachDialog.showDialog (mCurrentGuideLv);
			break;
		case GuideLv.LV2:
			// LV2 shows a second step for useMoves 0 or 1 and ends from two moves on.
			if (GameController.Instance.useMoves >= 2) {
				SetTeachEnd ();
			} else {
				ScreenVectorList [0] = GridManager.GetScreenPoint (5, 6);
				ScreenVectorList [1] = GridManager.GetScreenPoint (5, 7);
				ScreenVectorList [2] = GridManager.GetScreenPoint (3, 6);
				ScreenVectorList [3] = GridManager.GetScreenPoint (4, 6);
				ScreenVectorList [4] = new Vector3 (0, 0, 0);
				ScreenVectorList [5] = new Vector3 (0, 0, 0);
				SetOtherMovesView (ScreenVectorList);
			}
			break;
		case GuideLv.LV3:
			if (GameController.Instance.useMoves == 1) {
				ScreenVectorList [0] = GridManager.GetScreenPoint (2, 5);
				ScreenVectorList [1] = GridManager.GetScreenPoint (1, 4);
				ScreenVectorList [2] = GridManager.GetScreenPoint (2, 4);
				ScreenVectorList [3] = GridManager.GetScreenPoint (3, 4);
				ScreenVectorList [4] = new Vector3 (0, 0, 0);
				ScreenVectorList [5] = new Vector3 (0, 0, 0);
				SetOtherMovesView (ScreenVectorList);
			} else if (GameController.Instance.useMoves == 2) {
				ScreenVectorList [0] = GridManager.GetScreenPoint (6, 4);
				ScreenVectorList [1] = GridManager.GetScreenPoint (6, 5);
				ScreenVectorList [2] = GridManager.GetScreenPoint (6, 6);
				ScreenVectorList [3] = GridManager.GetScreenPoint (6, 7);
				ScreenVectorList [4] = GridManager.GetScreenPoint (5, 5);
				ScreenVectorList [5] = GridManager.GetScreenPoint (7, 5);
				SetOtherMovesView (ScreenVectorList);
			} else if (GameController.Instance.useMoves == 3) {
				ChessManager mChessManager = ChessManager.Instance;
				// The guide ends early if any of cells (6,4), (5,3) or (7,3) holds a piece that is
				// not purple. Empty cells, or a missing ChessManager, let the guided step
				// continue.
				if (mChessManager != null && (mChessManager.gridChess [6, 4] != null && mChessManager.gridChess [6, 4].chessColor != ChessColor.Purple ||
				    mChessManager.gridChess [5, 3] != null && mChessManager.gridChess [5, 3].chessColor != ChessColor.Purple ||
				    mChessManager.gridChess [7, 3] != null && mChessManager.gridChess [7, 3].chessColor != ChessColor.Purple)) {
					SetTeachEnd ();
					return;
				} 
				ScreenVectorList [0] = GridManager.GetScreenPoint (6, 4);
				ScreenVectorList [1] = GridManager.GetScreenPoint (6, 3);
				ScreenVectorList [2] = GridManager.GetScreenPoint (5, 3);
				ScreenVectorList [3] = GridManager.GetScreenPoint (7, 3);
				ScreenVectorList [4] = new Vector3 (0, 0, 0);
				ScreenVectorList [5] = new Vector3 (0, 0, 0);
				SetOtherMovesView (ScreenVectorList);
			} else {
				SetTeachEnd ();
			}
			break;
		case GuideLv.LV4:
			// LV4 has exactly one follow-up step, after the first move.
			if (GameController.Instance.useMoves == 1) {
				ScreenVectorList [0] = GridManager.GetScreenPoint (3, 7);
				ScreenVectorList [1] = GridManager.GetScreenPoint (3, 8);
				ScreenVectorList [2] = new Vector3 (0, 0, 0);
				ScreenVectorList [3] = new Vector3 (0, 0, 0);
				ScreenVectorList [4] = new Vector3 (0, 0, 0);
				ScreenVectorList [5] = new Vector3 (0, 0, 0);
				SetOtherMovesView (ScreenVectorList);
			} else {
				SetTeachEnd ();
			}
			break;
		case GuideLv.LV5:
			SetTeachEnd ();
			break;
		}
	}

	void SetOtherMovesView (Vector3[] vectorList)
	{
		// Reactivates the overlay object that MyChessSwaped turned off. Unlike SetFirstTeachView,
		// it leaves the swap subscription and isInTeach as they are.
		backgroundImage.gameObject.SetActive (true);
		for (int i = 0; i < vectorList.Length; i++) {
			if (vectorList [i].x == 0 && vectorList [i].y == 0 && vectorList [i].z == 0) {
				SetCellMask (vectorList [i], 0, 0, "_MaskCull" + i);
			} else {
				SetCellMask (vectorList [i], cellWidth, cellWidth, "_MaskCull" + i);
			}
		}
		mCanvas.gameObject.SetActive (true);
		ChangeTopImage (mCurrentGuideLv);
		StartFingerAnim (mCurrentGuideLv);
		TeachDialog.showDialog (mCurrentGuideLv);
	}
}
