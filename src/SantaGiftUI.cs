/*
 * Shows seasonal decorations and a swinging-bell animation when LevelRushManager reports the gift
 * period. It also plays a drop sequence, started by StartSantaGift or by setting
 * isPlayParachuteAni. A cloned sleigh flies a six-point path, then flies back along a mirrored,
 * higher copy of that path. Two cloned socks then sway down toward two destination objects. When a
 * sock gets close, the destination's gift box takes the sock sprite. After the first sock, the
 * stored close and other callbacks run once and the level-rush dialog flag is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Object = UnityEngine.Object;
using ZalvoRo;

public class SantaGiftUI : MonoBehaviour 
{
	/// <summary>
	/// Set by the first instance to run Awake; later instances keep the first one here.
	/// </summary>
	public static SantaGiftUI _instance;
	bool isSantaGiftTime;

	private Transform mapTop; // 地图上边的GameObject
	private Image mapTopDecorate; // 拐杖糖
	private Image mapTopSnow; // 铃铛
	private Image goToPositionSnow; // 圣诞树
	private Image bottomMenuSnow; // 雪花
	private RectTransform smallBellLeft;
	private RectTransform smallBellRight;
	/// <summary>
	/// Length of one swing phase, in seconds; the sock sway reuses it.
	/// </summary>
	private float smallBellShallTime = 0.6f;
	/// <summary>
	/// Degrees a bell turns during one phase.
	/// </summary>
	private float smallBellShallRange = 10f;
	public GameObject parachute; // 先预制的袜子
	public GameObject santaClausCar; // 先预制的圣诞老人
	public Sprite santa_head_protrait;
	public Sprite santa_socks;
	private Vector3[] santaClausPath; // 飞行路径
	private float santaClausMoveTime = 3f; // 飞行时间
	private float santaClausWaitTime = 0.1f; // 第二条路径之间的等待时间
	private float parachuteFallTime = 8f;
	private float parachuteFirstWaitTime = 0.1f;// 袜子掉落1的时间
	private float parachuteSecondWaitTime = 1.5f;// 袜子掉落2的时间
	private float parachuteShallRange = 4f;
	private float parachutePosY = 350f;
	// 圣诞老人飞行路径的各点
	Vector3 santaClausBeginPos = new Vector3(-1061f, -1818f, 0);
	Vector3 santaClausFirstPos = new Vector3(-636.6f, -1530f, 0);
	Vector3 santaClausSecondPos = new Vector3(-212.2f, -1380f, 0);
	Vector3 santaClausThirdPos = new Vector3(212.2f, -1040f, 0);
	Vector3 santaClausFourthPos = new Vector3(636.6f, -890f, 0);
	Vector3 santaClausEndPos = new Vector3(1061f, -602f, 0);
	private GameObject coinsFly;// 金币飞起展示物体

	void Awake()
	{
		if (_instance == null) {
			_instance = this;
		}
		// Read once here; the decorations and the bell loop use this copy.
		isSantaGiftTime = LevelRushManager.isSantaGiftTime;
		mapTop = transform.Find ("MapTop");
		mapTopDecorate = mapTop.Find ("Decorate").GetComponent<Image>();
		mapTopSnow = mapTop.Find ("Snow").GetComponent<Image> ();
		smallBellLeft = mapTopSnow.transform.Find ("smallbell_left").GetComponent<RectTransform>();
		smallBellRight = mapTopSnow.transform.Find ("smallbell_right").GetComponent<RectTransform>();
		goToPositionSnow = transform.Find ("GoToPosition/Snow").GetComponent<Image> ();
		bottomMenuSnow = transform.Find ("BottomMenu/MenuBg/Image/Snow").GetComponent<Image> ();
		coinsFly = transform.Find ("CoinsFly").gameObject;
		// Both sock destinations default to the coin display until StartSantaGift supplies
		// targets.
		giftFirst = coinsFly;
		giftSecond = coinsFly;
	}
		
	void Start()
	{
		ShowSantaGiftUI ();
		// 初始化圣诞老人的路径
		if (this.santaClausPath == null || this.santaClausPath.Length == 0) {
			santaClausPath = new Vector3[] {
			santaClausBeginPos,
			santaClausFirstPos,
			santaClausSecondPos,
			santaClausThirdPos,
			santaClausFourthPos,
			santaClausEndPos,
			};
		}
	}

	void Update()
	{
		// Lets other code trigger one run by setting the flag. The flag is cleared first so only
		// one run starts, and this path keeps whatever callbacks were stored before.
		if (isPlayParachuteAni) {
			isPlayParachuteAni = false;
			StartCoroutine (ShowSantaClausAni ());
		}
	}

	void OnDestory()
	{
		_instance = null;
	}

	public void ShowSantaGiftUI()
	{
		if (isSantaGiftTime) {
			mapTopDecorate.gameObject.SetActive (true);
			mapTopSnow.gameObject.SetActive (true);
			goToPositionSnow.gameObject.SetActive (true);
			bottomMenuSnow.gameObject.SetActive (true);
			//播放小铃铛摇摆动画
			StartCoroutine(ShowSmallBellAni());
		} else {
			mapTopDecorate.gameObject.SetActive (false);
			mapTopSnow.gameObject.SetActive (false);
			goToPositionSnow.gameObject.SetActive (false);
			bottomMenuSnow.gameObject.SetActive (false);
		}
	}

	public bool isPlayParachuteAni;
	private GameObject giftFirst;
	private GameObject giftSecond;
	private VoidDelegate doCloseDelegate;
	private VoidDelegate doOtherDelegate;
	/// <summary>
	/// A null level argument keeps the previous destination rather than clearing it.
	/// </summary>
	public void StartSantaGift(GameObject levelFirst, GameObject levelSecond, VoidDelegate doClose, VoidDelegate doOther)
	{
		if (levelFirst != null) {
			giftFirst = levelFirst;
		}
		if (levelSecond != null) {
			giftSecond = levelSecond;
		}
		doCloseDelegate = doClose;
		doOtherDelegate = doOther;
		StartCoroutine (ShowSantaClausAni ());
	}
	IEnumerator ShowSmallBellAni()
	{
		float time = 0f;
		while (isSantaGiftTime) {
			yield return new WaitForEndOfFrame ();
			time += Time.deltaTime;
			int flag = 0;
			// Four phases of smallBellShallTime give flags +1, -1, -1, +1. For example, time 1.0 s
			// gives 1.0/0.6 → 1 → flag -1. Each bell turns +10°, then -20°, then +10°, and is back
			// at its start angle after 2.4 s.
			int flagValue = ((int)(time/smallBellShallTime))%4;
			switch (flagValue) {
			case 0:
				{
					flag = 1;
				}break;
			case 1:
				{
					flag = -1;
				}break;
			case 2:
				{
					flag = -1;
				}break;
			case 3:
				{
					flag = 1;
				}break;
			default:
				{
					flag = 0;
				}break;
			}
			smallBellLeft.localEulerAngles = smallBellLeft.localEulerAngles+new Vector3 (0, 0, flag * smallBellShallRange*Time.deltaTime/smallBellShallTime);
			// The right bell uses the opposite sign, so the two bells swing as mirror images.
			smallBellRight.localEulerAngles = smallBellRight.localEulerAngles+new Vector3 (0, 0, -flag * smallBellShallRange*Time.deltaTime/smallBellShallTime);
		}
	}
		
	/// <summary>
	/// Timeline: the outward flight takes 3 s plus a 0.1 s pause. The return flight then begins,
	/// the first sock starts 0.1 s into it and the second 1.5 s after that.
	/// </summary>
	IEnumerator ShowSantaClausAni()
	{
		Debug.Log ("展示开始播放圣诞老人动画");
		// 克隆 圣诞老人 物品
		GameObject SantaClaus = Instantiate(santaClausCar);
		SantaClaus.transform.SetParent (mapTop);
		SantaClaus.transform.localScale = Vector3.one;
		SantaClaus.transform.localPosition = santaClausPath[0];

		Tweener tween1 = SantaClaus.transform.DOLocalPath(santaClausPath,santaClausMoveTime,PathType.CatmullRom, PathMode.Full3D);
		tween1.SetEase(Ease.InFlash);
		tween1.Play();
		yield return new WaitForSeconds(santaClausMoveTime+santaClausWaitTime);

		//播放第二条路径
		Vector3[] SecondPath = GetSecondPath (santaClausPath);
		// Turning the sleigh 180° about Y makes it face the other way for the mirrored return
		// path.
		SantaClaus.transform.localEulerAngles = new Vector3 (0, 180, 0);
		SantaClaus.transform.localPosition = SecondPath[0];
		Tweener tween2 = SantaClaus.transform.DOLocalPath(SecondPath,santaClausMoveTime,PathType.CatmullRom, PathMode.Full3D);
		tween2.SetEase(Ease.InFlash);
		// The sleigh clone is destroyed only when the return tween completes.
		tween2.OnComplete (() => {
			Object.Destroy(SantaClaus);
		});
		tween2.Play();
		yield return new WaitForSeconds (parachuteFirstWaitTime);
		// Started by name so that StopCoroutine("ShowGiftPlaceAni") can refer to these runs.
		StartCoroutine ("ShowGiftPlaceAni",1);// 播放袜子1掉落动画
		yield return new WaitForSeconds (parachuteSecondWaitTime);
		StartCoroutine ("ShowGiftPlaceAni",2);// 播放袜子2掉落动画
	}

	IEnumerator ShowGiftPlaceAni(int num)
	{
		Debug.Log ("SantaGiftUI: socks down, num = " + num);
		// 克隆 袜子 物品
		GameObject destination = null;
		if (num == 1) {
			destination = giftFirst!=null ? giftFirst : coinsFly;
		} else if (num == 2) {
			destination = giftSecond!=null ? giftSecond : coinsFly;
		} else {
			StopCoroutine ("ShowGiftPlaceAni");
		}
		GameObject SantaGift = Instantiate(parachute);
		SantaGift.transform.SetParent (mapTop);
		SantaGift.transform.localScale = Vector3.one;
		SantaGift.transform.localPosition = new Vector3 (0, parachutePosY, 0);

		var ancPos = SantaGift.GetComponent<RectTransform> ().anchoredPosition;
		// The sock starts 120 units to the right of its destination's anchored x, at the height
		// set by parachutePosY.
		SantaGift.GetComponent<RectTransform> ().anchoredPosition = new Vector2(destination.GetComponent<RectTransform> ().anchoredPosition.x + 120f,ancPos.y);
		float time = 0f;
		float targetScreenPosY;
		float SantaGiftScreenPosY;
		do {
			// Both screen heights are sampled before this frame's move, so the loop test sees last
			// frame's positions.
			SantaGiftScreenPosY = Camera.main.WorldToScreenPoint (SantaGift.transform.position).y;
			targetScreenPosY = destination!=null ? Camera.main.WorldToScreenPoint (destination.transform.position).y : 0;
			// 每一帧等待结束
			yield return new WaitForEndOfFrame();
			// 同比例下移
			SantaGift.transform.localPosition -= new Vector3 (0, (transform as RectTransform).rect.height * Time.deltaTime / parachuteFallTime, 0);
			//偏移
			time += Time.deltaTime;
			int flag = 0;
			int flagValue = ((int)(time/smallBellShallTime))%4;
			switch (flagValue) {
			case 0:
				{
					flag = 1;
				}break;
			case 1:
				{
					flag = -1;
				}break;
			case 2:
				{
					flag = -1;
				}break;
			case 3:
				{
					flag = 1;
				}break;
			default:
				{
					flag = 0;
				}break;
			}
			// Same four-phase pattern as the bells, but with a 4° swing per phase.
			SantaGift.transform.localEulerAngles += new Vector3 (0,0,flag*parachuteShallRange*Time.deltaTime/smallBellShallTime);
		} while(destination!=null && (SantaGiftScreenPosY>-1920f&&SantaGiftScreenPosY - targetScreenPosY >275));

		if (destination != null) {
			Debug.Log ("SantaGiftUI: socks out, num = " + num);
			var level2 = destination.GetComponent<LevelStarBtnControl> ();
			var giftBoxCtrl = level2 != null ? level2.mGiftBoxControl : null;
			if (giftBoxCtrl != null) {
				// The sprite comes from the shared instance, not necessarily this component.
				giftBoxCtrl.mGiftBox.GetComponent<Image> ().sprite = _instance.santa_socks;
				giftBoxCtrl.gameObject.SetActive(true);
			}
		}
		Object.Destroy(SantaGift);

		// Only the first sock runs the callbacks, and each callback is nulled so a later run does
		// not repeat it.
		if (num == 1) {
			if (this.doCloseDelegate != null)
			{
				this.doCloseDelegate();
				this.doCloseDelegate = null;
			}
			if (this.doOtherDelegate != null)
			{
				this.doOtherDelegate();
				this.doOtherDelegate = null;
			}
			GiftBoxData.Instance.mIsLevelRushDialogShow = false;
		}
	}

	Vector3[] GetSecondPath(Vector3[] path)
	{
		Vector3[] tmpPath = new Vector3[path.Length];
		for (int i = 0; i < path.Length; i++) {
			// Mirrors x and raises y by 500; for example, (-1061,-1818) becomes (1061,-1318).
			tmpPath [i] = new Vector3 (-path [i].x, path [i].y+500, 0);
		}
		return tmpPath;
	}

}
