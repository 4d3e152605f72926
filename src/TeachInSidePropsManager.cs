/*
 * Runs the in-level tutorial for the one-cell, row, column and swap props by cutting rectangular
 * holes in a darkened overlay and pointing at them with an outline image and a finger. The
 * overlay's material holds up to six hole rectangles by shader property name, written through
 * SetCellMask and SetRect. Callers first pass the prop type and its screen position, then report
 * each step: prop picked, piece clicked, swap pieces chosen. Each step moves the hole to a fixed
 * grid cell, repositions the outline and asks TeachInSidePropsDialog for the matching text.
 * OnSwapChessEnd stores the finished flag, raises the end event and clears the static Instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ZalvoRo;

public class TeachInSidePropsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnSwapChessEnd; the dialog's Done button reaches this class
    /// through it.
    /// </summary>
    public static TeachInSidePropsManager Instance = null;
    /// <summary>
    /// Chosen in SetPropsEffectType; every later step switches on it, so that call must come first.
    /// </summary>
    public PropsEffectType mPropEffectType;


    public delegate void OnTeachInsidePropsEnd();
    public event OnTeachInsidePropsEnd onTeachInsideEnd;

    public TeachInSidePropsDialog mDialog;
    public Image backgroundImage;
    public Image mOutsideImage;
    public Image mFingerImage;

    public Sprite mSmallImage;

    public Canvas mCanvas;

    private Material mMaterial;


    void Awake()
    {
        Instance = this;
        mMaterial = backgroundImage.material;

        ClearMask ();
    }

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    public void SetPropsEffectType(PropsEffectType type,Vector3 itemPosition)
    {
        mPropEffectType = type;

        StartCoroutine (SetMask(itemPosition));
    }

    private IEnumerator SetMask(Vector3 mPropsPosition){
        // Also the fallback: a type outside the four cases gets no new hole but still places the
        // outline here.
        Vector3 outsidePosition = new Vector3(-92, -885, 0);
        switch(mPropEffectType){
            case PropsEffectType.ElimOne:
                SetCellMask (mPropsPosition, 166,166,"_MaskCull0");
                outsidePosition = new Vector3(-92, -885, 0);
                break;
            case PropsEffectType.ElimRow:
                SetCellMask (mPropsPosition, 166,168,"_MaskCull0");
                outsidePosition = new Vector3(85, -885, 0);
                break;
            case PropsEffectType.ElimColumn:
                SetCellMask (mPropsPosition, 166,166,"_MaskCull0");
                outsidePosition = new Vector3(260, -885, 0);
                break;
            case PropsEffectType.SwapChess:
                SetCellMask (mPropsPosition, 166,166,"_MaskCull0");
                outsidePosition = new Vector3(430,-885, 0);
                break;
        }

        mDialog.ShowTeachDialog(mPropEffectType,false);

        mFingerImage.gameObject.SetActive (false);

        mOutsideImage.gameObject.SetActive (true);
        mOutsideImage.sprite = mSmallImage;
        mOutsideImage.SetNativeSize ();
        mOutsideImage.transform.localScale = new Vector3 (1.05f, 1.05f, 0);
        mOutsideImage.transform.localPosition = outsidePosition;
        yield return new WaitForSeconds (1.0f);
        mFingerImage.gameObject.SetActive (true);
    }

    /*
     * 点击了道具出发事件
     */ 
    public void OnTeachPropsSelected(){
        Vector3 outsideposition = new Vector3 (0, 0, 0);
        switch(mPropEffectType){
            case PropsEffectType.ElimOne:
                // The GridManager result is used as the hole's screen-space centre; each prop
                // highlights its own fixed cell with a 120-unit hole.
                SetCellMask (GridManager.GetScreenPoint (4, 6),120,120,"_MaskCull0");
                outsideposition= new Vector3 (0, 81, 0);
                break;
            case PropsEffectType.ElimRow:
                SetCellMask (GridManager.GetScreenPoint (3, 6),120,120,"_MaskCull0");
                outsideposition = new Vector3 (-60, 82, 0);
                break;
            case PropsEffectType.ElimColumn:
                SetCellMask (GridManager.GetScreenPoint (4, 7),120,120,"_MaskCull0");
                outsideposition = new Vector3 (0, 193, 0);
                break;
            case PropsEffectType.SwapChess:
                SetCellMask (GridManager.GetScreenPoint (2, 8),120,120,"_MaskCull0");
                outsideposition = new Vector3 (-220, 300, 0);
                break;
            default:
                break;
        }

        // needShowDialog true makes SetViews hide the dialog and reshow it in its picked state;
        // for SwapChess that is the first-step text.
        StartCoroutine (SetViews (outsideposition,true));
    }

    /*
     * 互换的时候选中了第一个
     */ 
    public void SwapChessSelectFirst(){
        // Uses _MaskCull1, so the first cell's hole on _MaskCull0 stays open alongside this second
        // one.
        SetCellMask (GridManager.GetScreenPoint (2, 0),120,120,"_MaskCull1");

        StartCoroutine (SetViews (new Vector3(-220, -590, 0),false));
    }

    /*
     * 互换的时候选择第二个
     */ 
    public void SwapChessSelectSecond(){
        // Closes every hole and hides the outline, the dialog and the overlay, so nothing of the
        // tutorial covers the board while the swap runs.
        SetMaskAllDark ();

        mOutsideImage.gameObject.SetActive (false);

        //隐藏Done按钮
        mDialog.DismissDialog ();

        backgroundImage.gameObject.SetActive (false);

    }

    /*
     * 互换后重新显示遮罩和提示
     */ 
    public void SwapChessSelectSecond2(){
        // Reactivates the overlay. Its hole rectangles are still the zeroed ones left by
        // SwapChessSelectSecond.
        backgroundImage.gameObject.SetActive (true);

        // Once OnTeachPropsSelected has run, this picked-state call is the second one for
        // SwapChess, so it shows SwapChessDoInfo2 with Done.
        mDialog.ShowTeachDialog(mPropEffectType,true);
        mFingerImage.gameObject.SetActive (false);
        mOutsideImage.gameObject.SetActive (false);
    }


    /*
     * 教程结束
     */ 
    public void OnChessClicked(){
        // The three elimination props finish on the first piece click; SwapChess only refreshes
        // the dialog and waits for Done.
        switch(mPropEffectType){
        case PropsEffectType.ElimOne:
            SetMaskAllDark ();
            OnSwapChessEnd ();
            gameObject.SetActive (false);
            break;
        case PropsEffectType.ElimRow:
            SetMaskAllDark ();
            OnSwapChessEnd ();
            gameObject.SetActive (false);
            break;
        case PropsEffectType.ElimColumn:
            SetMaskAllDark ();
            OnSwapChessEnd ();
            gameObject.SetActive (false);
            break;
        case PropsEffectType.SwapChess:
            mDialog.ShowTeachDialog(mPropEffectType,true);
            break;
        default:
            break;
        }
    }

    /*
     * 教程结束，保存标志位
     */ 
    public void OnSwapChessEnd(){
        // Zeroes every hole, which also enables the overlay image through SetRect.
        SetMaskAllDark ();
        //修改标志位
        switch(mPropEffectType){
        case PropsEffectType.ElimOne:
            // Each prop has its own key, so finishing one prop's tutorial leaves the other keys
            // unchanged; the column key is spelled ElimColum_HasTeach.
            ArchiveManager.SetString ("ElimOne_HasTeach", "2");
            break;
        case PropsEffectType.ElimRow:
            ArchiveManager.SetString ("ElimRow_HasTeach", "2");
            break;
        case PropsEffectType.ElimColumn:
            ArchiveManager.SetString ("ElimColum_HasTeach", "2");
            break;
        case PropsEffectType.SwapChess:
            ArchiveManager.SetString ("SwapChess_HasTeach", "2");
            break;
        default:
            break;
        }

        // Raised before Instance is cleared, so handlers can still reach this object through
        // Instance.
        if (onTeachInsideEnd != null) {
            onTeachInsideEnd ();
        }

        TeachInSidePropsManager.Instance = null;

        gameObject.SetActive (false);
    }

    public void SetTeachEnd(OnTeachInsidePropsEnd end)
    {
        // Assignment, not +=, so this replaces any handler set before; only the latest one runs.
        onTeachInsideEnd = new OnTeachInsidePropsEnd (end);
    }

    /// <summary>
    /// show relevant tips and mask
    /// </summary>
    private IEnumerator SetViews(Vector3 outsidePosition, bool needShowDialog=true)
    {
        if (needShowDialog) {
            mDialog.DismissDialog ();
            mDialog.ShowTeachDialog(mPropEffectType,true);
        }
        mFingerImage.gameObject.SetActive (false);
        mOutsideImage.gameObject.SetActive (true);
        mOutsideImage.sprite = mSmallImage;
        mOutsideImage.SetNativeSize ();
        mOutsideImage.transform.localScale = new Vector3 (0.71428573f, 0.71428573f, 0);
        mOutsideImage.transform.localPosition = outsidePosition;
        yield return new WaitForSeconds (1.0f);
        mFingerImage.gameObject.SetActive (true);
    }

    /// <summary>
    /// clear all mask
    /// </summary>
    public void ClearMask()
    {
        SetMaskAllDark();
        // SetMaskAllDark enables the image through SetRect, so hiding it must come after.
        SetMaskVisiable(false);
    }

    /// <summary>
    /// add one mask
    /// </summary>
    /// <param name="position"></param>
    /// <param name="Width"></param>
    /// <param name="Height"></param>
    /// <param name="cellname"></param>
    private void SetCellMask(Vector3 position, float Width, float Height,string cellname)
    {
        // Scales the size by Screen.width / 1080: 166 stays 166 on a 1080-wide screen and becomes
        // about 111 on a 720-wide one. Height is then set to the scaled width, so every hole is
        // square.
        Width = Width/1080f*Screen.width;
        Height = Width;
        SetRect(position.x-Width/2f, position.y-Height/2f, position.x+Width/2f, position.y+Height/2f,cellname);
    }

    /// <summary>
    /// set mask shape
    /// </summary>
    /// <param name="lef"></param>
    /// <param name="top"></param>
    /// <param name="right"></param>
    /// <param name="bottom"></param>
    /// <param name="cellName"></param>
    private void SetRect(float lef, float top, float right, float bottom,string cellName)
    {
        SetMaskVisiable(true);
        mMaterial.SetVector(cellName, new Vector4(lef, top, right, bottom));
        mMaterial.SetFloat("_bNeedSet", 1);
        RectTransform trans = this.transform as RectTransform;
        Vector3 pos = new Vector3(lef + (right - lef) / 2f, top + (bottom - top) / 2f, 0);
        Vector2 v2;
        Camera cam = null;
        // In RectTransformUtility, a Screen Space Overlay canvas uses a null camera; other modes
        // use the canvas's world camera.
        if (mCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            cam = null;
        }
        else
        {
            cam = mCanvas.worldCamera;
        }

        RectTransformUtility.ScreenPointToLocalPointInRectangle(trans, pos, cam, out v2);
    }

    /// <summary>
    /// set mask visiable
    /// </summary>
    /// <param name="visiable"></param>
    private void SetMaskVisiable(bool visiable)
    {
        // Reactivates the overlay's GameObject even when hiding it, so visibility is carried only
        // by Image.enabled.
        if (!backgroundImage.gameObject.activeSelf)
        {
            backgroundImage.gameObject.SetActive(true);
        }
        if (backgroundImage.enabled != visiable)
        {
            backgroundImage.enabled = visiable;
        }
    }

    /// <summary>
    /// set all image mask is 0
    /// </summary>
    private void SetMaskAllDark()
    {
        // Zero width collapses each of the six rectangles to (0,0,0,0).
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull0");
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull1");
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull2");
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull3");
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull4");
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull5");
    }
}
