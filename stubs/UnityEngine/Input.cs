// Stand-in for the Unity engine (UnityEngine): input as the start sets it from its commands (one
// mouse, which is also the one finger on the touch screen), and saved settings in a plain file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
        public int fingerId { get; internal set; }
    }

    public static class Input {
        static bool held, wasHeld, nextHeld;
        static Vector3 mouse, nextMouse;
        static HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), nextKeysUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>The key goes up in the next frame.</summary>
        public static void SetKeyUp(KeyCode key) { nextKeysUp.Add(key); }
        /// <summary>From the next frame the mouse (and finger) is at this screen point, held or not.</summary>
        public static void SetMouse(Vector2 position, bool down) { nextMouse = position; nextHeld = down; }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void Reset() {
            held = wasHeld = nextHeld = false;
            mouse = nextMouse = Vector3.zero;
            keysUp.Clear(); nextKeysUp.Clear(); axes.Clear();
        }
        internal static void BeginFrame() {
            wasHeld = held;
            held = nextHeld;
            mouse = nextMouse;
            keysUp = nextKeysUp;
            nextKeysUp = new HashSet<KeyCode>();
        }

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        /// <summary>
        /// Only button 0 exists here, and every other button reads false; Unity also reports the
        /// right and middle buttons as 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static Vector3 mousePosition { get { return mouse; } }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }

        public static int touchCount { get { return held || wasHeld ? 1 : 0; } }
        public static Touch GetTouch(int index) {
            // A finger held from one frame to the next is always Moved, even when it stays still,
            // where Unity gives Stationary; Canceled is never given.
            TouchPhase phase = held && !wasHeld ? TouchPhase.Began : held ? TouchPhase.Moved : TouchPhase.Ended;
            return new Touch { position = mouse, phase = phase, fingerId = 0 };
        }
        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
    }

    public static class PlayerPrefs {
        /// <summary>The file in the working folder that keeps the saved settings.</summary>
        public const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values {
            get {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(file)) {
                    foreach (string line in File.ReadAllLines(file)) {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }
        internal static void Reload() { values = null; }

        static void Set(string key, string value) {
            Values[key] = value;
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "\t" + pair.Value);
            // Each Set rewrites the whole file at once; Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllLines(file, lines);
        }
        static bool TryGet(string key, char kind, out double value) {
            value = 0;
            return Values.TryGetValue(key, out string s) && s.Length > 2 && s[0] == kind
                && double.TryParse(s.Substring(2), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public static int GetInt(string key, int defaultValue) { return TryGet(key, 'i', out double v) ? (int)v : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return TryGet(key, 'f', out double v) ? (float)v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void DeleteAll() {
            values = new Dictionary<string, string>();
            File.Delete(file);
        }
    }
}
