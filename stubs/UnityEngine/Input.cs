// Stand-in for the Unity engine: UnityEngine.Input (no fingers, no mouse; a key the host presses, e.g. the
// back key, reads as down for one frame).
using System;

namespace UnityEngine
{
    public sealed class Input
    {
        private static KeyCode pressedKey = KeyCode.None;
        private static int pressedFrame = -10;

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        public static Vector3 mousePosition
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && key == pressedKey && Time.frameCount == pressedFrame;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return key != KeyCode.None && key == pressedKey && Time.frameCount == pressedFrame + 1;
        }

        public static bool GetKey(KeyCode key)
        {
            return GetKeyDown(key);
        }

        public static bool anyKey
        {
            get { return pressedKey != KeyCode.None && Time.frameCount == pressedFrame; }
        }

        public static bool anyKeyDown
        {
            get { return anyKey; }
        }

        // Called by the frame loop between frames (e.g. for `back`, KeyCode.Escape): the key is down
        // during the next frame and up during the one after.
        internal static void PressKey(KeyCode key)
        {
            pressedKey = key;
            pressedFrame = Time.frameCount + 1;
        }
    }
}
