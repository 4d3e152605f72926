/*
 * Shows the in-level prop tutorial's text panel: given a prop effect type and whether the prop is
 * already picked, it sets an I2 Localize term, sizes its background, places itself and shows or
 * hides the Done button. For the swap prop it remembers that the first step was shown, so the next
 * picked-state call shows the follow-up with Done. Done hides the panel and calls
 * TeachInSidePropsManager.Instance.OnSwapChessEnd. Fonts are reapplied after each show and shortly
 * after focus changes.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalvoRo;
using I2.Loc;

public class TeachInSidePropsDialog : MonoBehaviour
{
    private const string ElimOneDesc = "ElimOneDesc";
    private const string ElimOneDoInfo = "ElimOneDoInfo";

    private const string ElimRowDesc = "ElimRowDesc";
    private const string ElimRowDoInfo = "ElimRowDoInfo";

    private const string ElimColumDesc = "ElimColumDesc";
    private const string ElimColumDoInfo = "ElimColumDoInfo";

    private const string SwapChessDesc = "SwapChessDesc";
    private const string SwapChessDoInfo1 = "SwapChessDoInfo1";
    private const string SwapChessDoInfo2 = "SwapChessDoInfo2";

    private const string Claim = "Claim";

    public Text DoneText;

    public Image BackGroundImage;
    public Button DoneButton;
    public Text TeachText;
    Localize teachTextLoc;

    /// <summary>
    /// Only the SwapChess branch reads and sets this. Nothing in this class clears it, so each
    /// later SwapChess call with propSelected true shows the second-step text and Done.
    /// </summary>
    private bool isFirstSelected = false;

    /// <summary>
    /// awake this
    /// </summary>
    void Awake()
    {
    }

    /// <summary>
    /// init this dialog listener
    /// </summary>
    void Start()
    {
        teachTextLoc = TeachText.GetComponent<Localize> ();

        DoneButton.onClick.AddListener(DoneBtnClicked);
    }

    void Update()
    {

    }

    /// <summary>
    /// dismiss this dialog
    /// </summary>
    public void DismissDialog()
    {
        gameObject.SetActive(false);
        // Drops a font refresh queued by OnApplicationFocus once the panel is hidden.
        CancelInvoke("SetFont");
    }

    /// <summary>
    /// when done button clicked
    /// </summary>
	private void DoneBtnClicked()
    {
        gameObject.SetActive(false);

        // The manager writes the finished flag for the current prop type, raises its end event and
        // deactivates itself.
        TeachInSidePropsManager.Instance.OnSwapChessEnd ();
    }

    /// <summary>
    /// teach show dialog
    /// </summary>
    /// <param name="type"></param>
    public void ShowTeachDialog(PropsEffectType type,bool propSelected)
    {
        // Fetched again because this can run while the object is still inactive, before Start has
        // cached it.
        teachTextLoc = TeachText.GetComponent<Localize> ();

        // Reset to 800 x 200 on each call; only the SwapChess branches change it, so other types
        // never keep a SwapChess size.
        BackGroundImage.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (800, 200);

        gameObject.SetActive(true);

        switch (type)
        {
            case PropsEffectType.ElimOne:
                if (propSelected==false) {
                    teachTextLoc.Term = ElimOneDesc;
                    DoneButton.gameObject.SetActive (false);
                } else {
                    teachTextLoc.Term = ElimOneDoInfo;

                    DoneButton.gameObject.SetActive (false);
                    // Position changes only once the prop is picked; the description step keeps
                    // wherever the panel last was.
                    gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x, 400, 0);
                }
                break;
            case PropsEffectType.ElimRow:
                if (propSelected==false) {
                    teachTextLoc.Term = ElimRowDesc;
                    DoneButton.gameObject.SetActive (false);
                } else {
                    teachTextLoc.Term = ElimRowDoInfo;
                    DoneButton.gameObject.SetActive (false);
                    gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x, 400, 0);
                }
                break;
            case PropsEffectType.ElimColumn:
                if (propSelected==false) {
                    teachTextLoc.Term = ElimColumDesc;
                    DoneButton.gameObject.SetActive (false);
                } else {
                    teachTextLoc.Term = ElimColumDoInfo;
                    DoneButton.gameObject.SetActive (false);
                    gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x, -250, 0);
                }
                break;
            case PropsEffectType.SwapChess:
                if (propSelected==false) {
                    teachTextLoc.Term = SwapChessDesc;
                    DoneButton.gameObject.SetActive (false);

                    BackGroundImage.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (800, 160);
                }else if (!isFirstSelected) {
                    teachTextLoc.Term = SwapChessDoInfo1;
                    DoneButton.gameObject.SetActive (false);
                    gameObject.transform.localPosition = new Vector3 (0, -200, 0);

                    BackGroundImage.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (800, 240);
                    isFirstSelected = true;
                } else {
                    teachTextLoc.Term = SwapChessDoInfo2;
                    DoneButton.gameObject.SetActive (true);
                    DoneText.GetComponent<Localize> ().Term = "Done";

                    gameObject.transform.localPosition = new Vector3 (0, -200, 0);
                    BackGroundImage.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (800, 200);
                }
                break;
            default:
                break;
        }

        InitLanguage.SetAllFont ();
    }

    /// <summary>
    /// update font
    /// </summary>
    /// <param name="focusStatus"></param>
    void OnApplicationFocus(bool focusStatus)
    {
        CancelInvoke("SetFont");
        // Cancelling first means several focus changes within 0.1 seconds end in one SetFont call.
        Invoke("SetFont", 0.1f);
    }

    /// <summary>
    /// update font
    /// </summary>
    private void SetFont()
    {
        InitLanguage.SetAllFont ();
    }
}
