/*
 * Asks the player to take or decline a lives offer, and SetUIStatus switches the body and button
 * text between an ad reward and a coin refill. Both buttons play the hide animation and wait
 * before acting. In game, declining dismisses the dialog and shows an interstitial ad, then loads
 * the level map. Accepting sets the game state to Ready, first showing the level task tip when the
 * replay came from an exit.
 */
using ZalvoRo;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class LifeFullAfteSeeAdUI : BaseTipUI
{
    bool isInGame;

    public Button closeButton;
    public Button okButton;

    public Text mTitleText;
    public Text mDialogContext;
    public Text mButtonText;
    /// <summary>
    /// These strings are localization terms assigned to Localize components, not text written
    /// directly into the labels.
    /// </summary>
    const string title = "Get more lives";
    const string contextAd = "Get a reward of 1 life";
    const string contextCoins = "Refill the lives so you can cotinue the game";

    const string btnTextAd = "Get";
    const string btnTextCoins = "OK";

    public GameObject tipCanvasAnimObject;
    void Start()
    {
        closeButton.onClick.AddListener(OnCloseButtonClick);
        okButton.onClick.AddListener(OnOkButtonClick);
        OnBackClick = OnCloseButtonClick;
    }

    void OnCloseButtonClick()
    {
        SoundControl.Instance.PlayButtonClick();
        StartCoroutine(DelayOnCloseButtonClick());
    }

    System.Collections.IEnumerator DelayOnCloseButtonClick()
    {
        tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");

        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);

        DialogUIManager.Instance.DismissUI(this);

        // Declining leaves the level only in game; on other scenes the dialog just closes.
        if (isInGame)
        {
            InterstitialAdController.Instance.ShowInterstitialAd(() =>
            {
                GameData.Instance.LoadSence(SenceType.LevelMap);
            });
        }
    }

    void OnOkButtonClick()
    {
        SoundControl.Instance.PlayButtonClick();
        StartCoroutine(DelayOnOkButtonClick());
    }

    System.Collections.IEnumerator DelayOnOkButtonClick()
    {
        tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
        if (isInGame)
        {
            // The flag is cleared before the task tip opens, so the next accept in game goes
            // straight to Ready.
            if(GameData.Instance.isReplayFromExit)
            {
                GameData.Instance.isReplayFromExit = false;
                CommonTipUI.Instance.ShowLevelTaskTip(GameController.Instance.levelInfo, "Game", delegate ()
                {
                    GameController.Instance.SetGameState(GameState.Ready);
                });
            }
            else
            {
                GameController.Instance.SetGameState(GameState.Ready);
            }
        }
        DialogUIManager.Instance.DismissUI(this);
    }

    /// <summary>
    /// Call this before the buttons can be pressed, since isInGame is read only after the hide
    /// animation and decides what each button does.
    /// </summary>
    public void SetUIStatus(bool isInGame, bool useCois)
    {
        if(useCois)
        {
            mDialogContext.GetComponent<Localize>().Term = contextCoins;
            mButtonText.GetComponent<Localize>().Term = btnTextCoins;
        }
        else 
        {
            mDialogContext.GetComponent<Localize>().Term = contextAd;
            mButtonText.GetComponent<Localize>().Term = btnTextAd;
        }
        this.isInGame = isInGame;
    }

    public override void Show()
    {
        base.Show();

        mTitleText.GetComponent<Localize>().Term = title;


    }
}
