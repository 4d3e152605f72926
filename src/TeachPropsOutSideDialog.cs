/*
 * Shows the pre-level prop tutorial text. showDialog sets the TeachText Localize term for the
 * extra-moves, any-colour or TNT prop, activates the panel and reapplies fonts; DismissDialog
 * hides it. TeachPropsManager opens and closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using ZalvoRo;

public class TeachPropsOutSideDialog : MonoBehaviour
{
    public Image BackGroundImage;
    public Text TeachText;

    /// <summary>
    /// These sentences are passed to Localize as Term names, not written to the Text directly.
    /// </summary>
    private string Prop_Add5MovesInfo = "Need more moves to finish the level";
    private string Prop_AnyColorInfo = "Is it hard Start with a Rainbow Fruit on your board";
    private string Prop_TNTInfo = "Is it hard Start with a Bomb Fruit on your board";

    void Start ()
    {
    }

    public void UpdateDialogContent(){
    }

    /// <summary>
    /// show this dialog
    /// </summary>
    public void showDialog(PropsEffectType type){
        switch(type){
        case PropsEffectType.AddMoves:
                TeachText.GetComponent<Localize> ().Term = Prop_Add5MovesInfo;
                break;
            case PropsEffectType.ElimAnyColor:
                TeachText.GetComponent<Localize> ().Term = Prop_AnyColorInfo;
                break;
            case PropsEffectType.TNT:
                TeachText.GetComponent<Localize> ().Term = Prop_TNTInfo;
                break;
            // Other types keep whatever term was set before.
            default:
                break;
        }

        this.gameObject.SetActive(true);
        InitLanguage.SetAllFont ();
    }

    /// <summary>
    /// dismiss this dialog
    /// </summary>
    public void DismissDialog()
    {
        this.gameObject.SetActive(false);
        CancelInvoke("SetFont");
    }

    /// <summary>
    /// update font
    /// </summary>
    /// <param name="focusStatus"></param>
    void OnApplicationFocus(bool focusStatus)
    {
        CancelInvoke("SetFont");
        // Cancelling first collapses repeated focus changes into one SetFont call 0.1 seconds
        // later.
        Invoke("SetFont", 0.1f);
    }

    private void SetFont()
    {
        InitLanguage.SetAllFont ();
    }
}
