// Stand-in for UnityEngine.Input and KeyCode: pointer and key state that the host sets between
// frames. A press or release set after frame N shows as "Down"/"Up" during frame N + 1 only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        KeypadEnter = 271,
    }

    public static class Input
    {
        private const int Never = int.MinValue;

        private static Vector3 position;
        private static bool pressed;
        private static int pressFrame = Never;
        private static int releaseFrame = Never;
        private static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();

        static Input()
        {
            EngineHost.ResetHooks += Clear;
        }

        private static void Clear()
        {
            position = Vector3.zero;
            pressed = false;
            pressFrame = releaseFrame = Never;
            keyFrames.Clear();
        }

        private static bool ThisFrame(int setAfter)
        {
            return setAfter != Never && Time.frameCount == setAfter + 1;
        }

        // Host: moves the pointer (mouse button 0 / single touch) and presses or releases it.
        public static void SetMouse(Vector3 pos, bool down)
        {
            position = pos;
            if (down != pressed)
            {
                if (down)
                {
                    pressFrame = Time.frameCount;
                }
                else
                {
                    releaseFrame = Time.frameCount;
                }
                pressed = down;
            }
        }

        // Host: a key pressed for one frame.
        public static void PressKey(KeyCode key)
        {
            keyFrames[key] = Time.frameCount;
        }

        public static Vector3 mousePosition { get { return position; } }

        public static bool GetMouseButton(int button) { return button == 0 && (pressed || ThisFrame(pressFrame)); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && ThisFrame(pressFrame); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && ThisFrame(releaseFrame); }

        public static bool GetKeyDown(KeyCode key) { return keyFrames.TryGetValue(key, out int f) && ThisFrame(f); }
    }
}
