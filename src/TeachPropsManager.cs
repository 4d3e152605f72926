/*
 * Runs the pre-level tutorial for the extra-moves, any-colour and TNT props. It darkens the screen
 * through an overlay material with a hole over the prop button, shows TeachPropsOutSideDialog's
 * text and an outline, and adds a finger a second later. StartOutSidePropsTeach begins it and
 * fixes the prop type; OnPropsSelected then moves the hole to a larger area at a given world
 * position and swaps in the big outline. World positions become screen pixels through the camera
 * named UICamera, or through the main camera if none is found.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ZalvoRo;

public class TeachPropsManager : MonoBehaviour
{
    public static TeachPropsManager Instance = null;

    public Image backgroundImage;
    public TeachPropsOutSideDialog mDialogObj;
    public Image mOutsideImage;
    public Image mFingerImage;
    public Sprite mSmallImage;
    public Sprite mBigImage;

    public PropsEffectType mPropType;

    public Canvas mCanvas;

    private Material mMaterial;

    /// <summary>
    /// Evaluated when the component is created: about 200 x 200 pixels on a 1080 x 1920 screen,
    /// each side scaled by its own screen axis.
    /// </summary>
    float widthPropsItem = 0.18518518f * Screen.width; 
    float heightpropsItem = 0.104166664f * Screen.height; 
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

    // Update is called once per frame
    void Update()
    {
       
    }

    /// <summary>
    /// clear all mask
    /// </summary>
    public void ClearMask()
    {
        SetMaskAllDark();
        SetMaskVisiable(false);
    }

    /// <summary>
    /// start teach
    /// </summary>
    public void StartOutSidePropsTeach(PropsEffectType type,Vector3 propPosition)
    {
        // Every later switch reads mPropType, so this must run before OnPropsSelected.
        mPropType = type;
        StartCoroutine (SetMask(propPosition));

    }

    /// <summary>
    /// when props clicked
    /// </summary>
    public void OnPropsSelected(PropsEffectType PropType,Vector3 playPosition,float width,float height)
    {
        Camera uiCamera = GetUiCamera ();
        Debug.LogWarning ("TeachPropsManagerOnPropsSelected method=" + Camera.main.name);

        // Switches on the stored mPropType, not the PropType argument. All three types get the
        // same hole, 0.712963 x 0.19444445 of the screen width (about 770 x 210 on a 1080-wide
        // screen); other types get no new hole.
        switch(mPropType){
        case PropsEffectType.AddMoves:
            SetCellMask (uiCamera.WorldToScreenPoint (playPosition),0.712963f*Screen.width,0.19444445f*Screen.width,"_MaskCull0");
            break;
        case PropsEffectType.ElimAnyColor:
            SetCellMask (uiCamera.WorldToScreenPoint (playPosition),0.712963f*Screen.width,0.19444445f*Screen.width,"_MaskCull0");
            break;
        case PropsEffectType.TNT:
            SetCellMask (uiCamera.WorldToScreenPoint (playPosition),0.712963f*Screen.width,0.19444445f*Screen.width,"_MaskCull0");
            break;
        }

        // The dialog closes here; only the big outline stays over the highlighted area.
        mDialogObj.DismissDialog ();
        mOutsideImage.sprite = mBigImage;
        mOutsideImage.SetNativeSize ();
        mOutsideImage.transform.localScale = new Vector3 (1.0f, 1.0f, 0);
        // Uses the world position, unlike the in-level tutorial's localPosition, because
        // playPosition is in world space.
        mOutsideImage.transform.position = playPosition;
    }

    private Camera GetUiCamera()
    {
        Camera ca = Camera.main;

        // If several cameras are named UICamera, the last one in Camera.allCameras wins; with
        // none, Camera.main is kept.
        if (Camera.allCameras != null && Camera.allCameras.Length > 0) {
            foreach (Camera mCamera in Camera.allCameras) {
                Debug.LogWarning ("all camera name :" + mCamera.name);
                if (mCamera.name.Equals("UICamera")) {
                    ca = mCamera;
                }
            }
        }

        return ca;
    }

    /// <summary>
    /// show tip dialog and mask
    /// </summary>
    private IEnumerator SetMask(Vector3 mPropsPosition)
    {

        Camera camera = GetUiCamera ();

        Debug.LogWarning ("TeachPropsManager SetMask method=" + Camera.allCameras.Length);
        Debug.LogWarning ("TeachPropsManager SetMask method2=" + camera.name);
        Vector3 mPosition = camera.WorldToScreenPoint (mPropsPosition);
        // The copy keeps z, the depth from WorldToScreenPoint, which SetCellMask ignores.
        Vector3 mPosition2 = new Vector3 (mPosition.x, mPosition.y, mPosition.z);

        switch(mPropType){
        case PropsEffectType.AddMoves:
            SetCellMask (mPosition2,widthPropsItem,heightpropsItem,"_MaskCull0");
            break;
        case PropsEffectType.ElimAnyColor:
            SetCellMask (mPosition2,widthPropsItem,heightpropsItem,"_MaskCull0");
            break;
        case PropsEffectType.TNT:
            SetCellMask (mPosition2,widthPropsItem,heightpropsItem,"_MaskCull0");
            break;
        }

        mFingerImage.gameObject.SetActive (false);

        mDialogObj.showDialog (mPropType);
        mOutsideImage.sprite = mSmallImage;
        mOutsideImage.SetNativeSize ();
        mOutsideImage.transform.localScale = new Vector3 (1.35f, 1.35f, 0);
        // The outline is placed at the prop's world position, scaled by 1.35, and activated only
        // after its sprite and size are set.
        mOutsideImage.transform.position = mPropsPosition;
        mOutsideImage.gameObject.SetActive (true);
        yield return new WaitForSeconds (1.0f);
        mFingerImage.gameObject.SetActive (true);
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
        // No rescaling here, unlike the in-level version: callers pass sizes already in pixels, so
        // width and height stay separate and holes can be rectangles.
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
        if (mCanvas.renderMode == RenderMode.ScreenSpaceOverlay){
            cam = null;
        }
        else{
            // For non-overlay canvases the UI camera is looked up again on every call rather than
            // taken from the canvas.
            cam = GetUiCamera ();
        }


        RectTransformUtility.ScreenPointToLocalPointInRectangle(trans, pos, cam, out v2);
    }

    /// <summary>
    /// set visiable
    /// </summary>
    /// <param name="visiable"></param>
    private void SetMaskVisiable(bool visiable)
    {
        // Same visibility rule as the in-level manager: the GameObject is forced active and
        // Image.enabled carries visibility.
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
        // Zero size collapses each of the six rectangles to (0,0,0,0). SetRect also enables the
        // overlay, so ClearMask hides it afterwards.
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull0");
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull1");
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull2");
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull3");
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull4");
        SetCellMask(new Vector3(0, 0, 0), 0, 0, "_MaskCull5");
    }
}
