/*
 * Fills in and animates the gift reward popup and grants what it shows. ShowGiftReward records the
 * box type in GiftBoxData and draws one random gift for Box1, or two for any other box, from the
 * level. GetReward sends each gift to a Give method, which adds it to the player's stock, marks
 * the box as clicked in the archive and calls SetViews to fill the top, center and bottom slots.
 * SetViews grants two unlimited lives once per instance and records the gift type in GiftBoxData,
 * which GiftBoxRotateComplete reads later. Analytics are sent, and two static flags stay set for
 * three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ZalvoRo;
using DG.Tweening;

public class GiftRewardControl : MonoBehaviour
{
    public GameObject mGiftBox;
    public GameObject mGiftBox2;
    public GameObject mGiftBox3;
    public GameObject RewardObjectParent;
    public GameObject RewardObjectTop;
    public GameObject RewardObjectCenter;
    public GameObject RewardObjectBottom;

    public Image PropsImage;
    public Image PropsNumberImage;
    public Text PropsNumberText;

    public Image PropsImageTop;
    public Image PropsNumberImageTop;
    public Text PropsNumberTextTop;

    public Image PropsImageBottom;
    public Image PropsNumberImageBottom;
    public Text PropsNumberTextBottom;

    public Sprite CoinsSprite;
    public Sprite UnLimitedLifeSprite;
    public Sprite SocksGift;
    /// <summary>
    /// Static, so shared by every instance; set true in ShowGiftReward and cleared three seconds
    /// later by PlayAnimeSoundFlagReset.
    /// </summary>
    public static bool GiftRewardSoundPlay = false; //音效播放完毕的标记

    private string giftActivityType;
    /// <summary>
    /// Ensures the two bonus unlimited lives are granted only once per instance, although SetViews
    /// runs once per gift and Box2 has two gifts.
    /// </summary>
    private bool isAddUnlimitedLife = false;

    void Start()
    {
        if (LevelRushManager.IsChristmasLevelRush() == LevelRushManager.LevelRushType.ChristmasLevelRush)
        {
            giftActivityType = GaAnalyticsV4.LABEL_SANTA_GIFT;
            // For the Christmas rush the box shows the socks sprite, and mGiftBox3 is scaled to
            // zero, which hides it while leaving it active.
            mGiftBox.GetComponent<Image>().sprite = SocksGift;
            mGiftBox3.GetComponent<RectTransform>().localScale = Vector2.zero;
        }
        else
        {
            giftActivityType = GaAnalyticsV4.LABEL_LEVEL_RUSH;
        }

        // The sorting order is set to 5 only when this object carries a Canvas.
        Canvas canvas = this.gameObject.GetComponent<Canvas>();
        if (canvas != null)
        {
            canvas.sortingOrder = 5;
            Debug.Log("SetCanvasSortOrder order11 GiftRewardControl = " + 5);
        }
    }

    void Update()
    {
        // Every Android Escape press routes to the claim handler on mGiftBox3's
        // GiftBoxRotateComplete, for as long as this component is enabled.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            mGiftBox3.GetComponent<GiftBoxRotateComplete>().ClaimButtonOnClick();
        }
    }

    List<GiftBoxConfig.GiftBoxInfo> AddGifts(LevelInfo mLevelInfo, int number)
    {
        // The level picks number random gift indices, and GiftBoxConfig maps them to gift entries.
        List<int> boxIndexList = mLevelInfo.GetRandomGiftBoxList(number);
        return GiftBoxConfig.Instance.GetGiftBoxInfoList(boxIndexList);
    }

    public void ShowGiftReward(LevelInfo mLevelInfo, GiftBoxControl.BoxType boxIndex)
    {
        // BoxType is stored before rewards are granted because GiftBoxRotateComplete reads it
        // later. mInGiveTipUI stays true until its claim pulse completes.
        GiftBoxData.Instance.BoxType = boxIndex;

        GiftBoxData.Instance.mInGiveTipUI = true;

        // Box1 gets one gift; every other box type gets two.
        List<GiftBoxConfig.GiftBoxInfo> infoList = AddGifts(mLevelInfo, (boxIndex == GiftBoxControl.BoxType.Box1) ? 1 : 2);

        GetReward(infoList, boxIndex);

        // Passing true for Box1 leaves the center slot unanimated, since Box1 shows only the top
        // and bottom slots.
        StartCoroutine(PlayGiftScaleAnim(boxIndex == GiftBoxControl.BoxType.Box1));
        if (boxIndex == GiftBoxControl.BoxType.Box1)
        {
            // The level label joins LABEL_LEVEL with the raw stored level string, which may be
            // empty.
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_GIFTBOX1_OPEN, GaAnalyticsV4.LABEL_LEVEL + ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL), GetGaLabel());
        }
        else
        {
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_GIFTBOX2_OPEN, GaAnalyticsV4.LABEL_LEVEL + ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL), GetGaLabel());
        }
        GiftRewardSoundPlay = true;
        MenuControl.isMenuMaskShow = true;
        StartCoroutine(PlayAnimeSoundFlagReset());
    }

    /// <summary>
    /// Recomputes the activity label the same way Start does and overwrites giftActivityType before
    /// returning it.
    /// </summary>
    string GetGaLabel()
    {
        if (LevelRushManager.IsChristmasLevelRush() == LevelRushManager.LevelRushType.ChristmasLevelRush)
        {
            giftActivityType = GaAnalyticsV4.LABEL_SANTA_GIFT;
        }
        else
        {
            giftActivityType = GaAnalyticsV4.LABEL_LEVEL_RUSH;
        }
        return giftActivityType;
    }
    
    /// <summary>
    /// 道具图片跳动动画
    /// </summary>
    IEnumerator PlayGiftScaleAnim(bool isbox1)
    {
        // After two seconds each visible slot's image, number image and text scale to 1 over one
        // second with an elastic ease.
        yield return new WaitForSeconds(2f);

        if (!isbox1)
        {
            PropsImage.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic);
            PropsNumberImage.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic);
            PropsNumberText.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic);
        }

        PropsImageTop.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic);
        PropsNumberImageTop.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic);
        PropsNumberTextTop.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic);

        PropsImageBottom.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic);
        PropsNumberImageBottom.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic);
        PropsNumberTextBottom.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic);
    }

    IEnumerator PlayAnimeSoundFlagReset()
    {
        // Clears both static flags three seconds after ShowGiftReward, regardless of whether the
        // player has claimed the reward.
        yield return new WaitForSeconds(3f);
        GiftRewardSoundPlay = false;
        MenuControl.isMenuMaskShow = false;
    }

    void GiveGiftProps(GiftBoxConfig.GiftBoxInfo info, ZalvoRo.PropsEffectType type, GiftBoxControl.BoxType boxIndex, int forIndex)
    {
        // The tool is keyed by the prop's id as a string, and the amount is the gift's
        // giftBoxCount; the box's clicked flag is then stored as "1".
        ZalvoRo.GameInfoManager.CreateInstance().AddTools(ZalvoRo.PropsConfig.Instance.GetPropsInfo(type).propsId.ToString(), info.giftBoxCount);
        ArchiveManager.SetString(boxIndex == GiftBoxControl.BoxType.Box1 ? CommonDefine.GIFTBOX1_LEVEL_CLICKED : CommonDefine.GIFTBOX2_LEVEL_CLICKED, "1");
        SetViews(boxIndex, forIndex, info, type);
    }

    void GiveGiftUnlimitedLife(GiftBoxConfig.GiftBoxInfo info, GiftBoxControl.BoxType boxIndex, int forIndex)
    {
        // Fills lives and adds giftBoxCount unlimited lives. The AddMoves type passed on to
        // SetViews is only used for prop sprites, and the UnlimitedLife branch never reads it.
        ZalvoRo.GameInfoManager.CreateInstance().AddLivesToFull();
        DottingUtils.GetInstance().AddUnlimitedLives(info.giftBoxCount);
        ArchiveManager.SetString(boxIndex == GiftBoxControl.BoxType.Box1 ? CommonDefine.GIFTBOX1_LEVEL_CLICKED : CommonDefine.GIFTBOX2_LEVEL_CLICKED, "1");
        SetViews(boxIndex, forIndex, info, ZalvoRo.PropsEffectType.AddMoves);
    }

    void GiveGiftCoins(GiftBoxConfig.GiftBoxInfo info, GiftBoxControl.BoxType boxIndex, int forIndex)
    {
        // As with lives, the AddMoves type passed to SetViews is unused on the coin branch.
        ZalvoRo.GameInfoManager.CreateInstance().AddCoinsWithEvent(info.giftBoxCount);
        ArchiveManager.SetString(boxIndex == GiftBoxControl.BoxType.Box1 ? CommonDefine.GIFTBOX1_LEVEL_CLICKED : CommonDefine.GIFTBOX2_LEVEL_CLICKED, "1");
        SetViews(boxIndex, forIndex, info, ZalvoRo.PropsEffectType.AddMoves);
    }

    /// <summary>
    /// Shows the box and hides RewardObjectParent before filling slots. The top slot always shows
    /// the unlimited-life image, for the bonus lives granted below. Unlimited-life gifts show a
    /// number image, while coins and props show "x" plus the count, for example "x3" for a count of
    /// 3.
    /// </summary>
    void SetViews(GiftBoxControl.BoxType boxIndex, int forIndex, GiftBoxConfig.GiftBoxInfo info, ZalvoRo.PropsEffectType type)
    {
        mGiftBox.SetActive(true);
        RewardObjectParent.SetActive(false);
        if (boxIndex == GiftBoxControl.BoxType.Box1)
        {
            RewardObjectTop.SetActive(true);
            RewardObjectBottom.SetActive(true);
            RewardObjectCenter.SetActive(false);

            // Only on the first call per instance: fills lives, adds two unlimited lives and saves
            // "send" under GIFTBOX_UNLIMITEDLIFE_HASSEND.
            if (!isAddUnlimitedLife)
            {
                ZalvoRo.GameInfoManager.CreateInstance().AddLivesToFull();
                DottingUtils.GetInstance().AddUnlimitedLives(2);
                ArchiveManager.SetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_HASSEND, "send");
                isAddUnlimitedLife = true;
            }

            PropsImageTop.sprite = UnLimitedLifeSprite;
            PropsNumberImageTop.gameObject.SetActive(true);
            PropsNumberTextTop.gameObject.SetActive(false);

            // The gift type recorded here is what GiftBoxRotateComplete checks for Box1 to decide
            // whether the reward flies to the top panel.
            if (info.giftBoxEffectType == GiftBoxConfig.GiftBoxType.Coin)
            {
                GiftBoxData.Instance.GiftType = GiftBoxConfig.GiftBoxType.Coin;
                PropsImageBottom.sprite = CoinsSprite;
                PropsNumberImageBottom.gameObject.SetActive(false);
                PropsNumberTextBottom.gameObject.SetActive(true);
                PropsNumberTextBottom.text = "x" + info.giftBoxCount;
            }
            else if (info.giftBoxEffectType == GiftBoxConfig.GiftBoxType.UnlimitedLife)
            {
                GiftBoxData.Instance.GiftType = GiftBoxConfig.GiftBoxType.UnlimitedLife;
                PropsImageBottom.sprite = UnLimitedLifeSprite;
                PropsNumberImageBottom.gameObject.SetActive(true);
                PropsNumberTextBottom.gameObject.SetActive(false);
            }
            else
            {
                GiftBoxData.Instance.GiftType = info.giftBoxEffectType;
                PropsImageBottom.sprite = GameResourceConfig.Instance.GetPropsSprite(ZalvoRo.PropsConfig.Instance.GetPropsInfo(type).propsId, true);
                PropsNumberImageBottom.gameObject.SetActive(false);
                PropsNumberTextBottom.gameObject.SetActive(true);
                PropsNumberTextBottom.text = "x" + info.giftBoxCount;
            }
            // Pushes the bottom slot's top edge up to 40 and the top slot's down to -40, so the
            // two visible Box1 slots sit differently from the three-slot Box2 layout.
            RewardObjectBottom.GetComponent<RectTransform>().offsetMax = new Vector2(RewardObjectBottom.GetComponent<RectTransform>().offsetMax.x, 40f);
            RewardObjectTop.GetComponent<RectTransform>().offsetMax = new Vector2(RewardObjectTop.GetComponent<RectTransform>().offsetMax.x, -40f);
        }
        else
        {
            // Box2 shows all three slots. The gift at index 0 fills the center slot and any later
            // gift fills the bottom slot, so a third gift would overwrite the second.
            if (!isAddUnlimitedLife)
            {
                GameInfoManager.CreateInstance().AddLivesToFull();
                DottingUtils.GetInstance().AddUnlimitedLives(2);
                ArchiveManager.SetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_HASSEND, "send");
                isAddUnlimitedLife = true;
            }

            RewardObjectTop.SetActive(true);
            RewardObjectBottom.SetActive(true);
            RewardObjectCenter.SetActive(true);

            PropsImageTop.sprite = UnLimitedLifeSprite;
            PropsNumberImageTop.gameObject.SetActive(true);
            PropsNumberTextTop.gameObject.SetActive(false);
            // For example, gifts [Coin 50, TNT 2] put coins with "x50" in the center and the TNT
            // sprite with "x2" at the bottom. Here GiftType is written for coin and prop gifts but
            // not for unlimited-life gifts.
            if (forIndex == 0)
            {
                if (info.giftBoxEffectType == GiftBoxConfig.GiftBoxType.Coin)
                {
                    GiftBoxData.Instance.GiftType = GiftBoxConfig.GiftBoxType.Coin;
                    PropsImage.sprite = CoinsSprite;
                    PropsNumberImage.gameObject.SetActive(false);
                    PropsNumberText.gameObject.SetActive(true);
                    PropsNumberText.text = "x" + info.giftBoxCount;
                }
                else if (info.giftBoxEffectType == GiftBoxConfig.GiftBoxType.UnlimitedLife)
                {
                    PropsImage.sprite = UnLimitedLifeSprite;
                    PropsNumberImage.gameObject.SetActive(true);
                    PropsNumberText.gameObject.SetActive(false);
                }
                else
                {
                    GiftBoxData.Instance.GiftType = info.giftBoxEffectType;
                    PropsImage.sprite = GameResourceConfig.Instance.GetPropsSprite(ZalvoRo.PropsConfig.Instance.GetPropsInfo(type).propsId, true);
                    PropsNumberImage.gameObject.SetActive(false);
                    PropsNumberText.gameObject.SetActive(true);
                    PropsNumberText.text = "x" + info.giftBoxCount;
                }
            }
            else
            {
                // At index 1 GiftType is written only for prop gifts; coin and unlimited-life
                // gifts leave the value set by index 0.
                if (info.giftBoxEffectType == GiftBoxConfig.GiftBoxType.Coin)
                {
                    PropsImageBottom.sprite = CoinsSprite;
                    PropsNumberImageBottom.gameObject.SetActive(false);
                    PropsNumberTextBottom.gameObject.SetActive(true);
                    PropsNumberTextBottom.text = "x" + info.giftBoxCount;
                }
                else if (info.giftBoxEffectType == GiftBoxConfig.GiftBoxType.UnlimitedLife)
                {
                    PropsImageBottom.sprite = UnLimitedLifeSprite;
                    PropsNumberImageBottom.gameObject.SetActive(true);
                    PropsNumberTextBottom.gameObject.SetActive(false);
                }
                else
                {
                    GiftBoxData.Instance.GiftType = info.giftBoxEffectType;
                    PropsImageBottom.sprite = GameResourceConfig.Instance.GetPropsSprite(ZalvoRo.PropsConfig.Instance.GetPropsInfo(type).propsId, true);
                    PropsNumberImageBottom.gameObject.SetActive(false);
                    PropsNumberTextBottom.gameObject.SetActive(true);
                    PropsNumberTextBottom.text = "x" + info.giftBoxCount;
                }
            }
        }
    }

    void GetReward(List<GiftBoxConfig.GiftBoxInfo> infoList, GiftBoxControl.BoxType boxIndex)
    {
        // The loop index becomes forIndex, which chooses the slot under Box2. Gift types not
        // listed in the switch are skipped, granting nothing and drawing no slot.
        if (infoList != null && infoList.Count > 0)
        {
            for (int i = 0; i < infoList.Count; i++)
            {
                GiftBoxConfig.GiftBoxInfo info = infoList[i];
                switch (info.giftBoxEffectType)
                {
                    case GiftBoxConfig.GiftBoxType.ElimOne:
                        GiveGiftProps(info, ZalvoRo.PropsEffectType.ElimOne, boxIndex, i);
                        break;
                    case GiftBoxConfig.GiftBoxType.AddMoves:
                        GiveGiftProps(info, ZalvoRo.PropsEffectType.AddMoves, boxIndex, i);
                        break;
                    case GiftBoxConfig.GiftBoxType.ElimRow:
                        GiveGiftProps(info, ZalvoRo.PropsEffectType.ElimRow, boxIndex, i);
                        break;
                    case GiftBoxConfig.GiftBoxType.ElimColumn:
                        GiveGiftProps(info, ZalvoRo.PropsEffectType.ElimColumn, boxIndex, i);
                        break;
                    case GiftBoxConfig.GiftBoxType.ElimAnyColor:
                        GiveGiftProps(info, ZalvoRo.PropsEffectType.ElimAnyColor, boxIndex, i);
                        break;
                    case GiftBoxConfig.GiftBoxType.TNT:
                        GiveGiftProps(info, ZalvoRo.PropsEffectType.TNT, boxIndex, i);
                        break;
                    case GiftBoxConfig.GiftBoxType.SwapChess:
                        GiveGiftProps(info, ZalvoRo.PropsEffectType.SwapChess, boxIndex, i);
                        break;
                    case GiftBoxConfig.GiftBoxType.Coin:
                        GiveGiftCoins(info, boxIndex, i);
                        break;
                    case GiftBoxConfig.GiftBoxType.UnlimitedLife:
                        GiveGiftUnlimitedLife(info, boxIndex, i);
                        break;
                    default:
                        break;
                }
            }
        }
        else//默认给与奖励
        {
            // Fallback when the list is null or empty. Box1 grants one AddMoves prop in the center
            // slot. Box2 grants one AddMoves prop at the top and 10 coins at the bottom. This path
            // grants no unlimited lives and sets no GiftType.
            Debug.LogError("打开礼盒给用户的奖品对象是空的，没法送奖品了！！！！那我只好默认送一个了");
            mGiftBox.SetActive(true);
            RewardObjectParent.SetActive(false);
            if (boxIndex == GiftBoxControl.BoxType.Box1)
            {
                RewardObjectTop.SetActive(false);
                RewardObjectBottom.SetActive(false);
                RewardObjectCenter.SetActive(true);

                PropsImage.sprite = GameResourceConfig.Instance.GetPropsSprite(ZalvoRo.PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves).propsId, true);
                PropsNumberImage.gameObject.SetActive(false);
                PropsNumberText.gameObject.SetActive(true);
                PropsNumberText.text = "x" + 1;
                ZalvoRo.GameInfoManager.CreateInstance().AddTools(ZalvoRo.PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves).propsId.ToString(), 1);
                ArchiveManager.SetString(CommonDefine.GIFTBOX1_LEVEL_CLICKED, "1");
            }
            else
            {
                RewardObjectTop.SetActive(true);
                RewardObjectBottom.SetActive(true);
                RewardObjectCenter.SetActive(false);

                PropsImageTop.sprite = GameResourceConfig.Instance.GetPropsSprite(ZalvoRo.PropsConfig.Instance.GetPropsInfo(ZalvoRo.PropsEffectType.AddMoves).propsId, true);
                PropsNumberImageTop.gameObject.SetActive(false);
                PropsNumberTextTop.gameObject.SetActive(true);
                PropsNumberTextTop.text = "x" + 1;
                ZalvoRo.GameInfoManager.CreateInstance().AddTools(ZalvoRo.PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves).propsId.ToString(), 1);
                PropsImageBottom.sprite = CoinsSprite;
                PropsNumberImageBottom.gameObject.SetActive(false);
                PropsNumberTextBottom.gameObject.SetActive(true);
                PropsNumberTextBottom.text = "x" + 10;
                ZalvoRo.GameInfoManager.CreateInstance().AddCoinsWithEvent(10);
                ArchiveManager.SetString(CommonDefine.GIFTBOX2_LEVEL_CLICKED, "1");
            }

        }
        
    }
}
