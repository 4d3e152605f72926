/// <summary>
/// Where a ConnectServerDialog was opened (its connectDialogType, set in the prefab): the
/// loading screen, the menu, or the map's first-login coin gift.
/// </summary>
public enum ConnectionDialogType
{
    LoadingScreen = 0,
    MenuScene = 1,
    MapLoginGetCoins = 2,
}
