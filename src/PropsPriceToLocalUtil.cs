using ZalvoRo;

/// <summary>
/// Turns the server's prop ids (NetConstants.PROP_*, 2 to 8, as in products and prizes) into the
/// game's own props ids (PropsInfo.propsId in Config/PropsConfig).
/// </summary>
public static class PropsPriceToLocalUtil
{
    /// <summary>
    /// The local props id, or -1 for an id that names no prop.
    /// </summary>
    public static int ServerToLocal(string serverPropId)
    {
        int id;
        if (!int.TryParse(serverPropId, out id))
        {
            return -1;
        }
        PropsEffectType effect;
        switch (id)
        {
            // The one prop NetConstants has no own name for: the switcher.
            case NetConstants.PROP_SELECT_REMOVE:
                effect = PropsEffectType.SwapChess;
                break;
            case NetConstants.PROP_HAMMER:
                effect = PropsEffectType.ElimOne;
                break;
            case NetConstants.PROP_RAINBOW:
                effect = PropsEffectType.ElimAnyColor;
                break;
            case NetConstants.PROP_COL_REMOVE:
                effect = PropsEffectType.ElimColumn;
                break;
            case NetConstants.PROP_BOMB:
                effect = PropsEffectType.TNT;
                break;
            case NetConstants.PROP_LINE_REMOVE:
                effect = PropsEffectType.ElimRow;
                break;
            case NetConstants.PROP_ADD_5_STEP:
                effect = PropsEffectType.AddMoves;
                break;
            default:
                return -1;
        }
        PropsInfo info = PropsConfig.Instance.GetPropsInfo(effect);
        return info != null ? info.propsId : -1;
    }
}
