/*
 * Sets this canvas's worldCamera once at Start, to a camera found under the parent or else
 * Camera.main.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class CanvasCameraHelper : MonoBehaviour
{
    public enum PreferType
    {
        parent,
        root
    }

    public PreferType preferType;
    Canvas canvas;

    void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    void Start()
    {
        Camera camera = null;
        if (preferType.Equals(PreferType.parent))
        {
            // The search covers the parent and all its active descendants, including this object
            // and its siblings.
            camera = (transform.parent != null) ? transform.parent.transform.GetComponentInChildren<Camera>() : null;
            canvas.worldCamera = (camera != null) ? camera : Camera.main;
        }
        else
        {
            canvas.worldCamera = Camera.main;
        }
    }
}
