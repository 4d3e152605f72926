/*
 * Presents a reward popup. ShowReward marks it finished, stores the claim callback and grants the
 * chosen reward right away in DelayCompleted, which swaps the visible objects, picks sprites, adds
 * coins or tools and animates the icons. The back button and OnCloseClicked both go through
 * OnClose, which runs ClaimOnClick only after a reward was shown, then calls the registered close
 * delegate and asks DialogUIManager to dismiss the popup. The canvas camera is set to mCamera
 * while the reward shows and to mUiCamera when it is claimed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ZalvoRo;
using System;
using UnityEngine.Purchasing;

public class RewardControl : BaseTipUI
{
    /// <summary>
    /// Each mode picks an icon and a multiplier sprite in DelayCompleted; coin modes pay coins
    /// directly, the others grant one tool, or two for AddMove_2.
    /// </summary>
    public enum RewardMode
    {
        AddMove,
        Colored,
        ChangePos,
        GetCoins_10,
        AddMove_2,
        AddTL,
        Hammer,
        GetCoins_20
    }
    public delegate void ClaimDelegate();
    public GameObject[] mHideGameObjects;
    public GameObject[] mShowGameObjects;
    public Image mRewardImg;
    public Image mRewardMultiply;
    public Sprite mAddMove;
    public Sprite mColored;
    public Sprite mChangePos;
    public Sprite mGetCoins_10;
    public Sprite mAddTL;
    public Sprite mHammer;
    public Sprite mGetCoins_20;
    public Sprite mMultiply1;
    public Sprite mMultiply2;
    public Sprite mMultiply10;
    public Sprite mMultiply20;

    public Canvas mCanvas;
    private Camera mCamera;
    private Camera mUiCamera;
    private VoidDelegate dailySpinnerClosed;
    public ClaimDelegate mClaimCallback;
    /// <summary>
    /// False until ShowReward runs; OnClose uses it to choose between claiming the reward and only
    /// playing a click sound.
    /// </summary>
    bool isEnd;
    // Use this for initialization
    void Start ()
    {
        isEnd = false;
        // Sends the base class back-button event into the same close path as the close button.
        OnBackClick += OnBackButtonPress;
        if(mCamera == null)
        {
            mCamera = Camera.main;
            mUiCamera = Camera.main;
        }
    }

    void OnBackButtonPress()
    {
        OnClose();
    }

    public void OnCloseClicked()
    {
        OnClose();
    }

    void OnClose()
    {
        // Once a reward was shown, closing also claims it, so the callback runs even if claim was
        // never pressed.
        if(isEnd)
        {
            ClaimOnClick();
        }
        else
        {
            SoundControl.Instance.PlayButtonClick();
        }
        // The delegate from RegisterCloseDelegate is called on every close, claimed or not.
        if(dailySpinnerClosed != null)
        {
            dailySpinnerClosed();
        }
        DialogUIManager.Instance.DismissUI(this);
    }

    public void ShowReward(RewardMode reward, ClaimDelegate claim)
    {
        // Set before granting so that any later close counts as a claim.
        isEnd = true;
        mClaimCallback = claim;
        DelayCompleted(reward);
    }

    /// <summary>
    /// The reward is granted here as soon as it is shown; ClaimOnClick changes no game state
    /// itself.
    /// </summary>
    void DelayCompleted(RewardMode reward)
    {
        foreach (var item in mHideGameObjects)
        {
            item.SetActive(false);
        }
        foreach (var item in mShowGameObjects)
        {
            item.SetActive(true);
        }
        SoundControl.Instance.PlayJewelOpen();
        mCanvas.worldCamera = mCamera;
        PropsInfo info = null;
        switch (reward)
        {
            case RewardMode.AddMove:
                mRewardImg.sprite = mAddMove;
                mRewardMultiply.sprite = mMultiply1;
                info = PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves);
                break;
            case RewardMode.Colored:
                mRewardImg.sprite = mColored;
                mRewardMultiply.sprite = mMultiply1;
                info = PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor);
                break;
            case RewardMode.ChangePos:
                mRewardImg.sprite = mChangePos;
                mRewardMultiply.sprite = mMultiply1;
                info = PropsConfig.Instance.GetPropsInfo(PropsEffectType.SwapChess);
                break;
            case RewardMode.GetCoins_10:
                mRewardImg.sprite = mGetCoins_10;
                mRewardMultiply.sprite = mMultiply10;
                GameInfoManager.CreateInstance().AddCoinsWithEvent(10);
                SoundControl.Instance.PlayGetCoins();
                break;
            case RewardMode.AddMove_2:
                mRewardImg.sprite = mAddMove;
                mRewardMultiply.sprite = mMultiply2;
                info = PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves);
                break;
            case RewardMode.AddTL:
                mRewardImg.sprite = mAddTL;
                mRewardMultiply.sprite = mMultiply1;
                info = PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT);
                break;
            case RewardMode.Hammer:
                mRewardImg.sprite = mHammer;
                mRewardMultiply.sprite = mMultiply1;
                info = PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimOne);
                break;
            case RewardMode.GetCoins_20:
                mRewardImg.sprite = mGetCoins_20;
                mRewardMultiply.sprite = mMultiply20;
                GameInfoManager.CreateInstance().AddCoinsWithEvent(20);
                SoundControl.Instance.PlayGetCoins();
                break;
            default:
                break;
        }

        // Both icons scale to 1 over 1.5 seconds with an elastic overshoot, starting from their
        // current scale.
        var spr = mRewardImg.transform.DOScale(new Vector3(1, 1, 1), 1.5f);
        spr.SetEase(Ease.OutElastic);
        var smul = mRewardMultiply.transform.DOScale(new Vector3(1, 1, 1), 1.5f);
        smul.SetEase(Ease.OutElastic);

        if (info != null)
        {
            // Example: AddMove_2 adds two AddMoves tools and AddMove adds one; coin modes leave
            // info null and skip this step.
            var count = reward == RewardMode.AddMove_2 ? 2 : 1;
            GameInfoManager.CreateInstance().AddTools(info.propsId.ToString(), count);
        }

        // When the stored spinner date equals today's short date string, the use flag is set to
        // "1"; on any other date nothing is stored.
        var date = ArchiveManager.GetString("LastAdRewardSpinnerTime");
        if (string.Equals(date, CommonUtil.GetDateTime().ToShortDateString()))
        {
            var hasUsed = ArchiveManager.GetString("isAdRewardSpinnerUse");
            if (!string.Equals(hasUsed, "1"))
            {
                ArchiveManager.SetString("isAdRewardSpinnerUse", "1");
            }
        }

        
    }

    public void ClaimOnClick()
    {
        SoundControl.Instance.PlayDialogButtonClick();
        // With no callback, the click only plays a sound: the shown objects stay active and the
        // camera is not switched back.
        if (mClaimCallback != null)
        {
            foreach (var item in mShowGameObjects)
            {
                item.SetActive(false);
            }
            mCanvas.worldCamera = mUiCamera;
            mClaimCallback();
        }
    }

    public override void Dismiss()
    {
        base.Dismiss();
        // Raises the coin-changed event with true and a null argument after every dismissal.
        GameInfoManager.CreateInstance().ExpendCoinsChangedEvent(true, null);
    }

    /// <summary>
    /// Only one close delegate is kept; a later registration replaces the earlier one.
    /// </summary>
    public void RegisterCloseDelegate(VoidDelegate closeDelegate)
    {
        dailySpinnerClosed = closeDelegate;
    }
}
