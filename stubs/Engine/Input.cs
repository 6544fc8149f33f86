// Engine stand-in: the engine's input (Input, Touch, KeyCode) and the host calls that set it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Tab, Space }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>
    /// Reports the input the host set for the current frame. Axes, touches and the mouse position
    /// stay until the host changes them; keys and mouse buttons are down for one frame only.
    /// </summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> KeysDown = new HashSet<string>();
        internal static readonly HashSet<int> MouseDown = new HashSet<int>();
        internal static Touch[] Touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }

        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static bool GetKeyDown(string name) => KeysDown.Contains(name);

        /// <summary>A key by its code is down under its name in lower case ("tab", "space").</summary>
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());

        public static bool GetMouseButtonDown(int button) => MouseDown.Contains(button);

        public static int touchCount => Touches.Length;

        public static Touch[] touches => (Touch[])Touches.Clone();

        public static Touch GetTouch(int index) => Touches[index];

        /// <summary>End of a frame: what was down this frame is no longer down.</summary>
        internal static void EndFrame()
        {
            KeysDown.Clear();
            MouseDown.Clear();
        }

        /// <summary>Forgets all input, and the host-readable records of this half of the engine.</summary>
        internal static void Reset()
        {
            EndFrame();
            Axes.Clear();
            Touches = new Touch[0];
            mousePosition = Vector3.zero;
            EngineHost.OpenedUrl = null;
            EngineHost.PlayedSounds.Clear();
        }
    }

    /// <summary>Host-side calls: the input for the next frame, and what the game asked of the device.</summary>
    public static partial class EngineHost
    {
        /// <summary>The last address Application.OpenURL was given.</summary>
        public static string OpenedUrl { get; internal set; }

        /// <summary>Every clip AudioSource.PlayOneShot played, with its volume, in order.</summary>
        public static readonly List<(AudioClip clip, float volume)> PlayedSounds = new List<(AudioClip, float)>();

        /// <summary>Holds an axis (e.g. "Horizontal") at a value until it is set again.</summary>
        public static void SetAxis(string axisName, float value) => Input.Axes[axisName] = value;

        /// <summary>A key pressed in the next frame, by its name ("escape", "joystick 1 button 0").</summary>
        public static void KeyDown(string name) => Input.KeysDown.Add(name);

        /// <summary>A mouse button (0 left, 1 right) pressed in the next frame.</summary>
        public static void MouseButtonDown(int button) => Input.MouseDown.Add(button);

        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;

        /// <summary>The fingers on the screen from the next frame on; none to lift them all.</summary>
        public static void SetTouches(params Touch[] touches) => Input.Touches = touches;
    }
}
