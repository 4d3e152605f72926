namespace ZalvoRo
{
    /// <summary>
    /// Dialog groups (BaseTipUI.ParentGroup) to open a props purchase dialog in, passed as
    /// CommonTipUI.ShowBuyPropsTip's groupId.
    /// </summary>
    public static class BuyFrom
    {
        // From the fail dialog, which closes before the purchase dialog opens: the purchase
        // dialog opens a group of its own (-1 is BaseTipUI's "no group"; -2 would keep the last one).
        public const int TipFailed = -1;
    }
}
