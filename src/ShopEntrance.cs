/*
 * Shop icon that is always resident, opens the purchase store dialog when the store is reachable,
 * and shows a "new" badge based on the store's state. Start registers SetStoreIsNew as the store's
 * update callback when none is set, then runs it once.
 */
using static FruitGoStore;
using ZalvoRo;

public class ShopEntrance : Entrance
{
    private const string Key_Shop = "Key_Shop";

    public override string GetCategory_Key()
    {
        return Key_Shop;
    }

    void Awake()
    {
        // Runs the base setup (stored default text, click listener) before marking this icon
        // resident.
        base.Awake();
        mShowType = ShowRuleType.Resident;
    }

    void Start()
    {
        if (fruitGoStore.updateShopEntrance == null)
        {
            fruitGoStore.updateShopEntrance = SetStoreIsNew;
        }
        SetStoreIsNew();
    }

    public void ShowStore()
    {
        // With no network, or when the store reports it cannot show, the no-connection tip appears
        // instead.
        if (CommonUtil.NotReachableNetWork() || (ProductInfoCenter._instance != null && !ProductInfoCenter._instance.isCanShowStoreUI()))
        {
            CommonTipUI.Instance.ShowNoConnectionTip();
            return;
        }
        CommonTipUI.Instance.ShowPurchaseStoreDialog(PurchaseProductType.MapIcon);
    }

    public override bool CanShow()
    {
        return IsAviliablePeriod();
    }

    private void SetStoreIsNew()
    {
        // Unity's null check keeps a callback from the store from touching this component after it
        // is destroyed.
        if (this != null)
        {
            UnityEngine.Debug.Log("ShopEntrance: update new icon.");
            if (ProductInfoCenter._instance.StoreIconCanShowNew())
            {
                CommonUtil.SetActiveSafe(NewGameObject, true);
                SetIsNew(true);
            }
            else
            {
                CommonUtil.SetActiveSafe(NewGameObject, false);
                // Only this branch rebuilds visibility; the "new" branch just records the flag.
                SetIsNew(false).SetType(RuleType.Infinite).Build();
            }
        }
    }
}
