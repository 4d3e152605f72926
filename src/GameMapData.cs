/// <summary>
/// Flags that tell the level map how it was reached and what is going on in it; kept for the
/// life of the process, all false at start.
/// </summary>
public static class GameMapData
{
    private static bool isFromLoadingScene;
    private static bool isFromNextButtonClick;
    private static bool isLevelSettlementUIClose;
    private static bool isCoinsFlying;
    private static bool hasClickPurchase;

    // The map was entered from the loading scene.
    public static bool IsFromLoadingScene()
    {
        return isFromLoadingScene;
    }

    public static void SetIsFromLoadingScene(bool value)
    {
        isFromLoadingScene = value;
    }

    // The map was entered through the win dialog's Next button.
    public static bool IsFromNextButtonClick()
    {
        return isFromNextButtonClick;
    }

    public static void SetIsFromNextButtonClick(bool value)
    {
        isFromNextButtonClick = value;
    }

    // The map was entered by closing the win dialog.
    public static bool GetIsLevelSettlementUICLose()
    {
        return isLevelSettlementUIClose;
    }

    public static void SetisLevelSettlementUICLose(bool value)
    {
        isLevelSettlementUIClose = value;
    }

    // Coins are flying to the coin counter.
    public static bool GetIsCoinsFlying()
    {
        return isCoinsFlying;
    }

    public static void SetIsCoinsFlying(bool value)
    {
        isCoinsFlying = value;
    }

    // The player pressed buy in a props purchase dialog.
    public static bool GetHasClickPruchasePropBtn()
    {
        return hasClickPurchase;
    }

    public static void SetHasClickPurchase(bool value)
    {
        hasClickPurchase = value;
    }
}
