// Stand-in for UnityEngine.Input: the host sets the pointer and the keys; a press or release lasts one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32, C = 99, E = 101
    }

    public static partial class Input
    {
        static bool pointerDown, pressedThisFrame, releasedThisFrame;
        static Vector2 pointer, lastPointer;
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static void SetPointer(bool down, Vector2 screenPosition)
        {
            lastPointer = pointer;
            pointer = screenPosition;
            if (down && !pointerDown) pressedThisFrame = true;
            if (!down && pointerDown) releasedThisFrame = true;
            pointerDown = down;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && keysHeld.Add(key)) keysDown.Add(key);
            if (!down) keysHeld.Remove(key);
        }

        internal static void EndFrame()
        {
            pressedThisFrame = releasedThisFrame = false;
            lastPointer = pointer;
            keysDown.Clear();
        }

        internal static void Reset()
        {
            pointerDown = pressedThisFrame = releasedThisFrame = false;
            keysHeld.Clear();
            keysDown.Clear();
        }

        public static Vector3 mousePosition { get { return new Vector3(pointer.x, pointer.y, 0f); } }
        /// <summary>
        /// Only button 0, the pointer, is tracked here, so other buttons always read false, unlike
        /// Unity, which reports right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && (pointerDown || pressedThisFrame); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressedThisFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && releasedThisFrame; }
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key) || keysDown.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>
        /// The pointer counts as one touch here, whereas Unity reports no touches for mouse input
        /// on a desktop.
        /// </summary>
        public static int touchCount { get { return pointerDown || pressedThisFrame || releasedThisFrame ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            var phase = pressedThisFrame ? TouchPhase.Began : releasedThisFrame ? TouchPhase.Ended
                : pointer != lastPointer ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = pointer, deltaPosition = pointer - lastPointer, phase = phase };
        }
        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
    }
}
