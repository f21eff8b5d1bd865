// Stand-in for UnityEngine.Input: no device; keys, taps and swipes come from the host through Engine.Key, Engine.Tap and
// Engine.Swipe and are seen by the scripts during the next frame.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        internal static bool pendingDown, pendingUp, down, up;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

#pragma warning disable CA2255 // the stand-in hooks itself into the frame loop when the assembly loads
        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.FrameStarted += () =>
            {
                keys.UnionWith(pendingKeys);
                pendingKeys.Clear();
                (down, up, pendingDown, pendingUp) = (pendingDown, pendingUp, false, false);
            };
            Engine.FrameUpdated += Animator.Tick;
            Engine.FrameEnded += () => { keys.Clear(); down = up = false; };
        }
    }

    public static partial class Engine
    {
        // Click: the Button's onClick when the object is active in the hierarchy and the Button enabled and interactable.
        public static void Tap(GameObject go)
        {
            var button = go == null ? null : go.GetComponent<Button>();
            if (button == null || !go.activeInHierarchy || !button.enabled || !button.interactable)
                Print("[tap] nothing to tap at " + (go == null ? "null" : go.name));
            else Run(() => Guard(() => button.onClick.Invoke()));
        }

        // GetKeyDown(k) is true during the next frame only.
        public static void Key(KeyCode k) => Input.pendingKeys.Add(k);

        // Two frames: press at the screen centre on `from` (what the EventSystem raycast returns), release at centre+(dx,dy).
        public static void Swipe(GameObject from, float dx, float dy)
        {
            var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            EventSystem.pressed = from;
            Input.mousePosition = centre;
            try
            {
                Input.pendingDown = true;
                Frame();
                Input.mousePosition = centre + new Vector3(dx, dy, 0);
                Input.pendingUp = true;
                Frame();
            }
            finally { EventSystem.pressed = null; }
        }
    }
}
