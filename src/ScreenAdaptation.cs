/*
 * Fits the scene to the device screen against a 1080x1920 portrait design. Screens wider than the
 * design scale this object up, and both the main camera and gameEffectCamera get an orthographic
 * size from the screen's height-to-width ratio.
 */
using UnityEngine;

public class ScreenAdaptation : MonoBehaviour
{
    private float screenWidth;
    private float screenHeight;

    public Camera gameEffectCamera;

    // Use this for initialization
    void Start()
    {
        float designWidth = 1080;
        float designHeight = 1920;
        float curScreenWidth = 0f;
        float curScreenHeight = 0f;
        float ratio = 1.0f;
        curScreenWidth = Screen.width;
        curScreenHeight = Screen.height;
        //  设计分辨率的宽高比
        float designScale = designWidth / designHeight;
        //  目前手机的分辨率 的 宽高比
        float curScreenScale = curScreenWidth / curScreenHeight;
        // 0.5625 equals designScale (1080 / 1920), so only screens narrower than 9:16 skip the
        // object scaling.
        if (curScreenScale < 0.5625)
        {
            //变大一点显示
            Camera.main.orthographicSize = 5.7f;
        }
        else
        {
            //ratio 是屏幕的缩放比例
            ratio = curScreenScale / designScale;

            // Example: a 1536x2048 screen gives 0.75 / 0.5625 = 1.333, and the local scale is
            // multiplied by that factor.
            transform.localScale = new Vector3(transform.localScale.x * ratio, transform.localScale.y * ratio, transform.localScale.y * ratio);
        }

        float curCameraScale = curScreenHeight / curScreenWidth;
        // Runs after either branch, so it sets the main camera's final size. It gives 5 at exactly
        // 9:16, and a 1080x2340 screen gives 2.1667 * 0.5625 * 5 ≈ 6.09.
        Camera.main.orthographicSize = curCameraScale * 9f / 16f * 5f;
        gameEffectCamera.orthographicSize = curCameraScale * 9f / 16f * 5f;
    }
}
