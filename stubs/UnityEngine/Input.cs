// Stand-in for the Unity engine: UnityEngine.Input (no mouse; a key the host presses, e.g. the back key, reads as
// down for one frame; a stroke of one finger the host makes reads as its touch beginning in the next frame and
// ending in the one after).
using System;

namespace UnityEngine
{
    public sealed class Input
    {
        private static KeyCode pressedKey = KeyCode.None;
        private static int pressedFrame = -10;

        private static Vector2 strokeFrom;
        private static Vector2 strokeTo;
        private static int strokeFrame = -10;

        public static int touchCount
        {
            get { return Time.frameCount == strokeFrame || Time.frameCount == strokeFrame + 1 ? 1 : 0; }
        }

        public static Touch[] touches
        {
            get { return touchCount == 0 ? new Touch[0] : new Touch[] { GetTouch(0) }; }
        }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
                throw new ArgumentException("Index out of bounds.");
            if (Time.frameCount == strokeFrame)
                return new Touch { position = strokeFrom, phase = TouchPhase.Began };
            return new Touch { position = strokeTo, deltaPosition = strokeTo - strokeFrom, phase = TouchPhase.Ended };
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

        // Called by the frame loop between frames (`touch`): a finger put down at from in the next frame and lifted
        // at to in the one after.
        internal static void Stroke(Vector2 from, Vector2 to)
        {
            strokeFrom = from;
            strokeTo = to;
            strokeFrame = Time.frameCount + 1;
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
