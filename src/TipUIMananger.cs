using UnityEngine;
using ZalvoRo;

/// <summary>
/// Canvas order for tip dialogs, taken from the dialogs DialogUIManager has open, so a new
/// dialog sorts above those already shown.
/// </summary>
public class TipUIMananger
{
    private static TipUIMananger _instance;

    public static TipUIMananger GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TipUIMananger();
        }
        return _instance;
    }

    /// <summary>
    /// The number of tip dialogs showing now.
    /// </summary>
    public int GetOrderListNumber()
    {
        int count = 0;
        foreach (BaseTipUI tip in Object.FindObjectsOfType<BaseTipUI>())
        {
            if (tip.IsShow)
            {
                count++;
            }
        }
        return count;
    }
}
