/*
 * Shows or hides a promotion entrance icon based on the promotion data held by the operation
 * manager. RefillData copies that data and sets the display rule: type "7" always shows, while
 * other types need a start and end time that parse as numbers. Start fills the data and registers
 * for image-load completion. Each image load refills the data and re-applies CanShow. Update
 * refills when the manager's data changes and hides the icon when PromotionTip raises its one-shot
 * hide flag.
 */
using UnityEngine;
using ZalvoRo;
using UnityEngine.UI;

public class PromotionEntrance :Entrance {
    private const string Key_Promotion = "Key_Promotion";

    PromInfo promInfo;

    public PromotionEntrance() {
		
	}

    static VoidDelegate tb;

    public override string GetCategory_Key() {
        return Key_Promotion;
    }

    void Awake() {
        base.Awake();

        PromotionTip.Init();

        mShowType = ShowRuleType.NonResident;
    }

    void Start () {
        RefillData();

        StoreImage._instance.RemoveImageLoadOverCallBack(OnImageLoadedOver);
        StoreImage._instance.AddImageLoadOverCallBack(OnImageLoadedOver);
    }

    /// <summary>
    /// Switches both this object and its EntranceIconControl entry to the current CanShow result.
    /// </summary>
    void OnImageLoadedOver() {
        Debug.Log("促销入口收到图片下载完成， 填充数据并尝试再次展示。");

        RefillData();

        bool shouldShow = CanShow();
        // Unity's overloaded null check skips the update once this component has been destroyed.
        if (this != null) {
            CommonUtil.SetActiveSafe(gameObject, shouldShow);
            EntranceIconControl._instance.SetEntranceActiveSafe(this, shouldShow);
        }
    }

    public void RefillData() {
        if (UserManager.Instance.mOperationManager == null) return;

        promInfo = UserManager.Instance.mOperationManager.promInfo;
        
        long startT = 0;
        long endT = 0;
        if (promInfo == null) {
            if (this != null)
                CommonUtil.SetActiveSafe(gameObject, false);
            return;
        } else {
            bool shouldAlwaysShow = (promInfo.type == "7");
            // If startTime fails to parse, endTime is never parsed and both stay 0. If neither
            // branch applies, Build is not called and the earlier rule is kept.
            bool isTimingValid = (long.TryParse(promInfo.startTime, out startT) && long.TryParse(promInfo.endTime, out endT) && (!shouldAlwaysShow));
            if (promInfo != null) {
                if (shouldAlwaysShow || isTimingValid) {
                    SetAvaliableTime(startT, endT).SetType((shouldAlwaysShow ? RuleType.Resident : RuleType.Periodical)).Build();
                }
            }
        }
    }

	void Update () {
	    // Refills whenever the cached info no longer equals the manager's. The cache is only set
	    // once RefillData has found non-null info.
	    if (promInfo != null && !promInfo.Equals(UserManager.Instance.mOperationManager.promInfo)) {
            RefillData();
        }

        base.Update();

        // The flag is cleared before Hide so that it triggers only one hide.
        if (PromotionTip.needHideEntrance) {
            PromotionTip.needHideEntrance = false;
            Hide();
        }
	}

    public override bool CanShow() {
        if (!IsAviliablePeriod()) {
            return false;
        }


        if (!PromotionTip.IsProductPrepared(PromotionTip.GetProduct(), promInfo, false)) {
            return false;
        }

        return true;
    }

    public void Dismiss() {
        gameObject.SetActive(false);
    }

    public void OnClick() {
        CommonTipUI.Instance.ShowPromotionTip(() => { }, PromotionTip.PromotionEntranceType.Icon, -1);
    }
}
