/*
 * Dialog that shows a coin reward for a finished level and reports which button closed it. Callers
 * register the get and close handlers, then call Show with a LevelInfo. The content is filled by
 * Start on first activation, or by Show on later calls. Both buttons play a click sound, wait,
 * play the hide animation, wait again, invoke their handler and dismiss the dialog.
 * MenuControl.isMenuMaskShow is set while the dialog is open and cleared on close.
 */
using System.Collections;
using ZalvoRo;
using UnityEngine;
using UnityEngine.UI;


public class JewelBoxOpenedDialogUI : BaseTipUI
{

    public Button closeButton;

    public Button getButton;

    public Text needAddCoinsNumber;

    public Text centerText;

    public Text centerTextDesc;
    public Text titleText;
    public Text btnText;

    public GameObject dialogContent;

    // 是否已经开始
    private bool mStarted = false;

    private LevelInfo mLevelInfo;

    public GameObject tipCanvasAnimObject;

    public delegate void OnGetButtonClickHandle();

    public delegate void OnGetCloseButtonClickHandle();

    /// <summary>
    /// The coroutines invoke ClickHandle and CloseHandle without a null check, so
    /// SetGetButtonClickHandle and SetCloseButtonClickHandle must be called before the matching
    /// button is pressed.
    /// </summary>
    public event OnGetButtonClickHandle ClickHandle;

    public event OnGetCloseButtonClickHandle CloseHandle;

    // Use this for initialization
    void Start()
    {
        if (!mStarted)
        {
            closeButton.onClick.AddListener(OnCloseButtonClick);
            getButton.onClick.AddListener(OnGetButtonClick);

            UpdateContent();
            mStarted = true;
        }

        // Assigned on every Start, outside the guard, so the back action closes the dialog the
        // same way as the close button.
        OnBackClick = OnCloseButtonClick;
        MenuControl.isMenuMaskShow = true;
    }

    void OnCloseButtonClick()
    {
        SoundControl.Instance.PlayButtonClick();

        StartCoroutine(DelayOnCloseButtonClick());
        MenuControl.isMenuMaskShow = false;
    }
    IEnumerator DelayOnCloseButtonClick()
    {
        // The first wait comes before the hide animation. The second lets the animation play
        // before the handler runs and the dialog is dismissed.
        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
        tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
        CloseHandle();
        DialogUIManager.Instance.DismissUI(this);
        MenuControl.isMenuMaskShow = false;
    }

    void OnGetButtonClick()
    {
        SoundControl.Instance.PlayButtonClick();

        StartCoroutine(DelayOnGetButtonClick());
        MenuControl.isMenuMaskShow = false;
    }
    IEnumerator DelayOnGetButtonClick()
    {
        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
        tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
        ClickHandle();
        DialogUIManager.Instance.DismissUI(this);
        MenuControl.isMenuMaskShow = false;
    }
    public void Show(LevelInfo levelInfo)
    {
        mLevelInfo = levelInfo;

        DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);

        // Before the first Start, filling the content is left to Start.
        if (mStarted)
        {
            UpdateContent();
        }
        MenuControl.isMenuMaskShow = true;
    }

    public void DismissDialog()
    {
        DialogUIManager.Instance.DismissUI(this);
    }

    public void SetGetButtonClickHandle(OnGetButtonClickHandle btnClick)
    {
        // Replaces any earlier handler rather than adding to it.
        ClickHandle = new OnGetButtonClickHandle(btnClick);
    }

    public void SetCloseButtonClickHandle(OnGetCloseButtonClickHandle btnClick)
    {
        CloseHandle = new OnGetCloseButtonClickHandle(btnClick);
        MenuControl.isMenuMaskShow = false;
    }
    private void UpdateContent()
    {
        if (mLevelInfo != null)
        {
            // Level 5 gets the longer layout: the description is visible, the center text is
            // formatted with the gold amount, and the content sits at y 530. Every other level
            // hides the description and sits at y 430.
            if (mLevelInfo.levelId == 5)
            {
                centerTextDesc.gameObject.SetActive(true);
                needAddCoinsNumber.text = mLevelInfo.goldNum + "";
                titleText.GetComponent<I2.Loc.Localize>().Term = "Congratulations";
                I2.Loc.Localize mLocalize2 = centerText.GetComponent<I2.Loc.Localize>();
                // The center text's localized term is used as a format string, with goldNum as
                // argument 0.
                centerText.text = string.Format(I2.Loc.ScriptLocalization.Get(mLocalize2.Term), mLevelInfo.goldNum);
                centerTextDesc.GetComponent<I2.Loc.Localize>().Term = "Use coins to get lives and additional moves or buy boosters";
                dialogContent.transform.localPosition = new Vector3(0f, 530f, 0f);
                btnText.GetComponent<I2.Loc.Localize>().Term = "Claim";
            }
            else
            {
                needAddCoinsNumber.text = mLevelInfo.goldNum + "";
                titleText.GetComponent<I2.Loc.Localize>().Term = "Goal Achieved";
                centerText.GetComponent<I2.Loc.Localize>().Term = "Here is your reward Keep it up";
                centerTextDesc.gameObject.SetActive(false);
                dialogContent.transform.localPosition = new Vector3(0f, 430f, 0f);
                btnText.GetComponent<I2.Loc.Localize>().Term = "Claim";
            }

        }
    }
}
