/*
 * Runs the gift box reveal and claim sequence once the box has finished rotating.
 * GiftBoxRotateCompleted hides the spinning box and shows the shine, reward, claim button and
 * title. It then plays fireworks and a sound, and RewardDoScale slides the button and title into
 * view. ClaimButtonOnClick slides them back out and hides the box's level button. GiftTitleDismiss
 * then fades the mask and takes one of two endings chosen by isFlyGift: hide the reward right
 * away, or fly its icon to the top panel with LifeFlyAnim. Either ending destroys the
 * GiftReward(Clone) ancestor after 0.5 seconds. Start must run first because it caches the
 * MapTopPanelControl that these endings use.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using ZalvoRo;

public class GiftBoxRotateComplete : MonoBehaviour
{
    public GameObject mGiftBox2;

    public GameObject mGiftBox3;

    public GameObject mShine;

    public GameObject mRewardObject;

    public GameObject mClaimButton;

    public GameObject mSweetRewards;

    public GameObject mGiftTitle;

    public Sprite santaGiftTitle;

    public Image mMask;

    public Image mRewardImg;

    public Image mRewardMultiply;

    /// <summary>
    /// Cached in Start from the object named "MapTop"; it stays null when no such object exists,
    /// and ShowUnlimitedLife and SetGiftBoxGone are later called on it.
    /// </summary>
    private MapTopPanelControl mTopPanelControl;

    public GameObject mGiftFireworks;

    /// <summary>
    /// Starts true and is only ever cleared in this class, never set back; GiftTitleDismiss reads
    /// it to choose between hiding the reward and flying it to the top panel.
    /// </summary>
    public bool isFlyGift = true; //GiftBox1是否飞给UnlimitedLife

    void Start ()
    {
        GameObject mMapTopObj = GameObject.Find("MapTop");
        if (mMapTopObj ==null)
        {
            Debug.Log("mMapTopObj is null");
        }
        else
        {
            Debug.Log("mMapTopObj is not null");
            mTopPanelControl = mMapTopObj.GetComponent<MapTopPanelControl>();
        }
        if (mGiftFireworks == null)
        {
            Debug.Log("mGiftFireworks is null");
        }
        else
        {
            Debug.Log("mGiftFireworks is not null");
        }

        GameData.Instance.isNextBtn = false;
        GameMapData.SetIsFromNextButtonClick(false);

        // For the Christmas level rush the title takes the Santa sprite, hides child 0 and shows
        // child 1, so the title object needs at least two children.
        if (LevelRushManager.IsChristmasLevelRush() == LevelRushManager.LevelRushType.ChristmasLevelRush)
        {
            mGiftTitle.GetComponent<Image>().sprite = santaGiftTitle;
            CommonUtil.SetActiveSafe(mGiftTitle.transform.GetChild(0).gameObject, false);
            CommonUtil.SetActiveSafe(mGiftTitle.transform.GetChild(1).gameObject, true);
        }
    }


    private void GiftBoxRotateCompleted()
    {
        // Box2 never flies its reward, and Box1 flies it only when GiftBoxRotateControl's recorded
        // gift type is UnlimitedLife; any other box type leaves the flag unchanged.
        if (GiftBoxData.Instance.BoxType == GiftBoxControl.BoxType.Box2)
        {
            isFlyGift = false;
        }
        else if (GiftBoxData.Instance.BoxType == GiftBoxControl.BoxType.Box1)
        {
            //先检查是否是给无限生命
            if (GiftBoxData.Instance.GiftType != GiftBoxConfig.GiftBoxType.UnlimitedLife)
            {
                isFlyGift = false;
            }
        }

        mGiftBox2.SetActive(false);

        // Hides the box by setting alpha to zero instead of deactivating it. GiftRewardControl
        // fetches this component from its mGiftBox3, and Unity stops coroutines on an inactive
        // object, so RewardDoScale and the later coroutines could not run.
        Color color = Color.white;
        color.a = 0;
        mGiftBox3.GetComponent<Image>().color = color;

        mShine.SetActive(true);

        mRewardObject.SetActive(true);

        mClaimButton.SetActive(true);

        mGiftTitle.SetActive(true);

        // Left playing until CheckGiftFireworksClose stops it one second after the claim.
        mGiftFireworks.GetComponent<ParticleSystem>().Play();

        ZalvoRo.SoundControl.Instance.PlayJewelOpen();

        StartCoroutine(RewardDoScale());
    }

    /// <summary>
    /// After 0.5 seconds the claim button slides to y -589 and the title to y 621, both over 0.8
    /// seconds; the final 1-second wait delays nothing after it.
    /// </summary>
    IEnumerator RewardDoScale()
    {
        yield return new WaitForSeconds(0.5f);

        mClaimButton.GetComponent<Button>().transform.DOLocalMoveY(-589, 0.8f).SetEase(Ease.InOutBack).OnComplete(delegate { 
            // GetComponentsInChildren includes mGiftTitle itself; only the first object named
            // "TitleImage" is faded to alpha 1 over 1.5 seconds, and if none is found nothing
            // fades.
            Transform[] mChildTransfrom = mGiftTitle.GetComponentsInChildren<Transform>();
            for(int i=0;i<mChildTransfrom.Length;i++)
            {
                if (mChildTransfrom[i].name.Equals("TitleImage"))
                {
                    Image mTitle = mChildTransfrom[i].GetComponent<Image>();
                    DOTween.ToAlpha(()=>mTitle.color, x => mTitle.color = x, 1f, 1.5f);
                    break;
                }
            }
        });

        mGiftTitle.GetComponent<Image>().transform.DOLocalMoveY(621, 0.8f).SetEase(Ease.InOutBack);

        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// GiftRewardControl.Update also calls this when the Android Escape key is pressed.
    /// </summary>
    public void ClaimButtonOnClick()
    {
        ZalvoRo.SoundControl.Instance.PlayDialogButtonClick();

        if (GiftBoxData.Instance.BoxType == GiftBoxControl.BoxType.Box2)
        {
            isFlyGift = false;
        }

        // Pulses the reward to scale 1.3 over 0.2 seconds, then snaps it back to 1 and slides the
        // button to -1204 and the title to 1254. mInGiveTipUI is cleared when the pulse ends, not
        // when the slides end.
        mRewardObject.transform.DOScale(1.3f, 0.2f).OnComplete(delegate {
            mRewardObject.transform.localScale = new Vector3(1f, 1f, 1f);

            mClaimButton.GetComponent<Button>().transform.DOLocalMoveY(-1204, 0.8f).SetEase(Ease.InOutBack);

            mGiftTitle.GetComponent<Image>().transform.DOLocalMoveY(1254, 0.8f).SetEase(Ease.InOutBack).OnComplete(delegate {
                // The dismissal starts only after the title has finished sliding out.
                StartCoroutine(GiftTitleDismiss());
            });
            GiftBoxData.Instance.mInGiveTipUI = false;
        });
        //记录该按钮让其消失
        SetGiftBoxViewGoneFromLevelBtn();
        // Invoke looks the method up by its name string, so renaming CheckGiftFireworksClose
        // silently stops the fireworks from being stopped.
        Invoke("CheckGiftFireworksClose", 1f);

        GameInfoManager.CreateInstance().ExpendCoinsChangedEvent(true, null);
    }

    private void CheckGiftFireworksClose()
    {
        if(mGiftFireworks.GetComponent<ParticleSystem>().isPlaying)
        {
            mGiftFireworks.GetComponent<ParticleSystem>().Stop();
        }
    }


    IEnumerator GiftTitleDismiss()
    {
        // Waits one frame before fading the mask to alpha 0 over 0.5 seconds; the rest of the
        // dismissal runs on that fade's completion.
        yield return null;
        DOTween.ToAlpha(() => mMask.color, x => mMask.color = x, 0f, 0.5f).OnComplete(
            delegate
            {
                mShine.SetActive(false);

                if (!isFlyGift)
                {
                    mRewardObject.SetActive(false);

                    // GetComponentsInParent walks this object and its ancestors; the first one
                    // named "GiftReward(Clone)", Unity's name for an instantiated prefab, is
                    // destroyed after 0.5 seconds.
                    Transform[] mTransform = transform.GetComponentsInParent<Transform>();
                    for (int i = 0; i < mTransform.Length; i++)
                    {
                        if (mTransform[i].name.Equals("GiftReward(Clone)"))
                        {
                            Destroy(mTransform[i].gameObject, 0.5f);
                            break;
                        }
                    }

                    mTopPanelControl.ShowUnlimitedLife();
                }
                else
                {
                    StartCoroutine(LifeFlyAnim());
                }
            });
    }

    IEnumerator LifeFlyAnim()
    {
        yield return null;
        // DOMove works in world space, so MapTopPanelControl.mLeftIconPos and mHeartTextPos are
        // used as world positions.
        Tweener mMoveTo = mRewardImg.transform.DOMove(MapTopPanelControl.mLeftIconPos, 0.4f);
        mMoveTo.SetEase(Ease.InFlash);

        mRewardImg.transform.DOScale(0.65f, 0.4f);
        // Both tweens last 0.4 seconds; this one's completion hides both images, shows unlimited
        // life on the top panel and destroys the reward root.
        mRewardMultiply.transform.DOMove(MapTopPanelControl.mHeartTextPos, 0.4f).SetEase(Ease.InFlash).OnComplete(
            delegate {
                mRewardImg.gameObject.SetActive(false);
                mRewardMultiply.gameObject.SetActive(false);
                mTopPanelControl.ShowUnlimitedLife();
                Transform[] mTransform = transform.GetComponentsInParent<Transform>();
                for (int i = 0; i < mTransform.Length; i++)
                {
                    if (mTransform[i].name.Equals("GiftReward(Clone)"))
                    {
                        Destroy(mTransform[i].gameObject, 0.5f);
                        break;
                    }
                }
            });
        ZalvoRo.SoundControl.Instance.PlayMovesSound();
        mRewardMultiply.transform.DOScale(0.1f, 0.4f);

    }

    /// <summary>
    /// 该按钮让其消失
    /// </summary>
    void SetGiftBoxViewGoneFromLevelBtn()
    {
        // The level is read as a string saved under GIFTBOX1_LEVEL for Box1 and under
        // GIFTBOX2_LEVEL for any other box type. For example, a stored "12" leads to
        // SetGiftBoxGone(12). An empty string leaves the level at 0 and only logs an error.
        // int.Parse throws on text that is not an integer.
        int mLevel = 0;
        if (GiftBoxData.Instance.BoxType == GiftBoxControl.BoxType.Box1)
        {
            string mLevelStr = ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL);
            if (!string.IsNullOrEmpty(mLevelStr))
            {
                mLevel = int.Parse(mLevelStr);
            }
        }
        else
        {
            string mLevelStr = ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL);
            if (!string.IsNullOrEmpty(mLevelStr))
            {
                mLevel = int.Parse(mLevelStr);
            }
        }

        if (mLevel > 0)
        {
            mTopPanelControl.SetGiftBoxGone(mLevel);
        }
        else
        {
            Debug.LogError("消失礼物盒子出问题了，没有发现存储的该按钮Level");
        }
    }
}
