// Stand-in for Unity's Camera: an orthographic camera looking down -z from its transform's
// position; it converts between screen pixels and world units and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        // The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera[] cameras = allCameras;
                foreach (Camera c in cameras)
                {
                    if (c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled)
                    {
                        list.Add(c);
                    }
                }
                return list.ToArray();
            }
        }

        // Screen height spans 2 * orthographicSize world units; the screen centre is the camera's
        // position; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float unitsPerPixel = m_OrthographicSize / (Screen.height / 2f);
            return new Vector3(cam.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                cam.y + (position.y - Screen.height / 2f) * unitsPerPixel,
                cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float pixelsPerUnit = (Screen.height / 2f) / m_OrthographicSize;
            return new Vector3(Screen.width / 2f + (position.x - cam.x) * pixelsPerUnit,
                Screen.height / 2f + (position.y - cam.y) * pixelsPerUnit,
                position.z - cam.z);
        }
    }
}
