/*
 * Drives the tutorial's speech-bubble overlay. showDialog and ShowDialog(int) activate it, move
 * it, choose localization terms for its body and button, and then reapply fonts through
 * InitLanguage.SetAllFont. For the guide levels, the text depends on the level passed in and on
 * GameController.Instance.useMoves, so the dialog must be shown again, or UpdateDialogContent
 * called, after moves change. SkipMethod ends the teaching through TeachManager. OnBgClicked sends
 * background taps to SkipMethod once a level-one move is made.
 */
using ZalvoRo;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class TutorialDialog : MonoBehaviour {

	public Text SkipText;
	public Image BackGroundImage;
	public Button SkipButton;
	public Text TeachText;
	public Image mBrid;
    public Image mTeachBgImage;

	/// <summary>
	/// Cached I2 Localize components of SkipText and TeachText; assigning a Term swaps the shown
	/// string for that key's translation.
	/// </summary>
	private Localize skipTextLoc;
	private Localize teachTextLoc;

	/// <summary>
	/// Set only by showDialog and read by OnBgClicked; ShowDialog(int) leaves it unchanged.
	/// </summary>
	private TeachManager.GuideLv mCurrentGuideLv;

	/// <summary>
	/// Localization keys, one per tutorial step or notice, assigned to teachTextLoc.Term.
	/// </summary>
	private string match3Info = "match3Info";

	private string match3End = "match3End";

	private string match4Info = "match4Info";

	private string match4End = "match4End";

	private string matchTInfo = "matchTInfo";

	private string matchTEnd = "matchTEnd";

	private string matchLInfo = "matchLInfo";

	private string matchLEnd = "matchLEnd";

	private string match5Info = "match5Info";

	private string match5End = "match5End";

	private string match5LInfo = "match5LInfo";

	private string BossInfo = "BossInfo";

	private string IceCreamInfo = "IceCreamInfo";

	/// <summary>
	/// UpdateDialogContent and ShowDialog(int) rely on these cached components, because they do not
	/// fetch them themselves.
	/// </summary>
	private void Awake() {
		skipTextLoc = SkipText.GetComponent<I2.Loc.Localize>();
		teachTextLoc = TeachText.GetComponent<I2.Loc.Localize>();
	}

	// Use this for initialization
	void Start() {
		SkipButton.onClick.AddListener(SkipMethod);
	}

	/// <summary>
	/// 跳过教学对话框
	/// </summary>
	public void SkipMethod() {
        // Lets clicks pass through the background again, marks teaching finished and drops any
        // pending font refresh.
        mTeachBgImage.raycastTarget = false;
		TeachManager.Instance.SetTeachEnd();
		CancelInvoke("SetFont");
	}

	/// <summary>
	/// Acts only on level one with exactly one move used, switching the body to match3End; the
	/// button label is not touched.
	/// </summary>
	public void UpdateDialogContent() {
        if (TeachManager.Instance.GetCurrentGuideLv() == TeachManager.GuideLv.LV1) {
            if (GameController.Instance.useMoves == 1) {
                teachTextLoc.Term = match3End;
            }
        }
	}

	public void showDialog(TeachManager.GuideLv lv) {
		gameObject.SetActive(true);
		mCurrentGuideLv = lv;
		skipTextLoc = SkipText.GetComponent<I2.Loc.Localize>();
        teachTextLoc = TeachText.GetComponent<I2.Loc.Localize>();
        // The background is reset to pass clicks through; only level one after a move turns it
        // back on.
        mTeachBgImage.raycastTarget = false;

		switch (lv) {
		case TeachManager.GuideLv.LV1:
			if(GameController.Instance.useMoves < 1) {
				teachTextLoc.Term = match3Info;
				skipTextLoc.Term = "Skip";
			} else {
                // Makes the background catch taps so OnBgClicked can close this step, and lifts
                // the bubble to y = 400.
                mTeachBgImage.raycastTarget = true;
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, 400f, 0);
				teachTextLoc.Term = match3End;
				skipTextLoc.Term = "OK";
			}
			break;

		case TeachManager.GuideLv.LV2:
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, -450f, 0);
            if (GameController.Instance.useMoves < 1) {
                teachTextLoc.Term = match4Info;
                skipTextLoc.Term = "Skip";
			} else {
				teachTextLoc.Term = match4End;
                skipTextLoc.Term = "Skip";
			}
			break;

		// Move counts 0 and 1 put the bird on the right, while 2 and 3 put it on the left. Any
		// count above 3 changes nothing, and counts 1 to 3 keep the previous button term.
		case TeachManager.GuideLv.LV3:
                int useMoveNum = GameController.Instance.useMoves;
                if (useMoveNum == 0) {
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, -450f, 0);
                    teachTextLoc.Term = matchTInfo;
                    skipTextLoc.Term = "Skip";
                    SetBridPosition(true);
                } else if (useMoveNum == 1) {
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, -540f, 0);
                    teachTextLoc.Term = matchTEnd;
                    SetBridPosition(true);
                } else if (useMoveNum == 2) {
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, -450f, 0);
                    teachTextLoc.Term = matchLInfo;
                    SetBridPosition(false);
                } else if (useMoveNum == 3) {
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, -550f, 0);
                    teachTextLoc.Term = matchLEnd;
                    SetBridPosition(false);
                }
			break;
		case TeachManager.GuideLv.LV4:
                if (GameController.Instance.useMoves == 0) {
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, -250f, 0);
                    teachTextLoc.Term = match5Info;
                    skipTextLoc.Term = "Skip";
                } else {
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, -300f, 0);
                    teachTextLoc.Term = match5End;
                }
				break;
            case TeachManager.GuideLv.LV5:
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, -500f, 0);
                teachTextLoc.Term = match5LInfo;
                skipTextLoc.Term = "Skip";
                break;

		default:
			break;
		}
        // Fonts are reapplied after the Term changes, and also for levels that no case handles.
        InitLanguage.SetAllFont();
	}

    /// <summary>
    /// When isRight is true, the bird is mirrored around Y at x 640 and the skip button moves to x
    /// 150. Otherwise the bird faces forward at x 200 and the button moves to x 650, keeping its y
    /// in both cases.
    /// </summary>
    private void SetBridPosition(bool isRight) {
        if (isRight) {
            mBrid.gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
            mBrid.gameObject.transform.localPosition = new Vector3(640, 100, 0);
            Vector3 pos = SkipButton.gameObject.transform.localPosition;
            SkipButton.gameObject.transform.localPosition = new Vector3(150, pos.y, 0);
        } else {
            mBrid.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
            mBrid.gameObject.transform.localPosition = new Vector3(200, 100, 0);
            Vector3 pos = SkipButton.gameObject.transform.localPosition;
            SkipButton.gameObject.transform.localPosition = new Vector3(650, pos.y, 0);
        }
    }
	/// <summary>
	/// Type 1 shows the boss notice and type 2 the ice-cream notice, each with its own position and
	/// background size. Any other value only activates the dialog and refreshes fonts.
	/// </summary>
	public void ShowDialog(int type) {
		gameObject.SetActive(true);

		if(type == 1) {
			// x is shifted 30 left of its current value rather than set, so each type-1 call moves
			// it again.
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x-30, 530f, 0);
			BackGroundImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 200f);
			teachTextLoc.Term = BossInfo;
			skipTextLoc.Term = "OK";
            SetBridPosition(true);
		} else if(type == 2) {
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, -150, 0);
			BackGroundImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 250f);
			teachTextLoc.Term = IceCreamInfo;
			skipTextLoc.Term = "OK";
		}
        InitLanguage.SetAllFont();
	}

	public void DismissDialog() {
		gameObject.SetActive(false);
		CancelInvoke("SetFont");
	}

	/// <summary>
	/// Fires on both gaining and losing focus, and cancelling first keeps at most one SetFont
	/// pending, due 0.1 s later.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus) {
		CancelInvoke("SetFont");
		Invoke("SetFont", 0.1f);
	}

	private void SetFont() {
        InitLanguage.SetAllFont();
	}

	/// <summary>
	/// Closes the dialog only in the state where showDialog made the background clickable, which is
	/// level one after a move.
	/// </summary>
	public void OnBgClicked() {
		Debug.Log("------OnBgClicked   "+mCurrentGuideLv + "--GameController.Instance.useMoves="+GameController.Instance.useMoves);
        if (mCurrentGuideLv == TeachManager.GuideLv.LV1 && GameController.Instance != null && GameController.Instance.useMoves >= 1) {
			SkipMethod();
		}
	}
}
