/*
 * Turns each typed line into words and carries it out. The wait, key, axis and drag commands go to
 * Engine and Input, and show prints state. The rest look up a GameObject by name, then click,
 * press or release its UI component or set its joystick position. Run returns false only for quit,
 * and prints can't for an unknown command or malformed words. Show and Text print objects by
 * reflection, with numbers in the invariant culture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>The start's typed commands, one a line; see the README for the list.</summary>
public static class Commands {
    static readonly CultureInfo invariant = CultureInfo.InvariantCulture;

    /// <summary>Carries out one command; false when it is quit.</summary>
    public static bool Run(string line) {
        // A null separator splits on any whitespace and drops empty entries, so "  click   b_Help
        // " gives the two words click and b_Help.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        if (w[0] == "quit") return false;
        // A missing word makes an index out of range, and a word that is not a number fails F's
        // parse; both print can't, like an unknown command.
        try {
            if (!Carry(w)) Console.WriteLine("can't: " + line.Trim());
        } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
            Console.WriteLine("can't: " + line.Trim());
        } catch (Exception e) {
            // A script's fault in a handler is logged, as the engine does, and play goes on.
            Debug.LogError(e);
        }
        return true;
    }

    /// <summary>
    /// The invariant culture makes 0.5 read the same under any system locale; the Float style
    /// allows a sign, a decimal point and an exponent.
    /// </summary>
    static float F(string s) { return float.Parse(s, NumberStyles.Float, invariant); }

    static bool Carry(string[] w) {
        switch (w[0]) {
            case "wait":
                Engine.Run(F(w[1]));
                return true;
            case "key":
                // TryParse here is case sensitive, so key Space works and key space prints can't;
                // a number such as 32 also parses as an enum value.
                if (!Enum.TryParse(w[1], out KeyCode key)) return false;
                Input.SetKeyUp(key);
                return true;
            case "axis":
                Input.SetAxis(w[1], F(w[2]));
                return true;
            case "drag":
                Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), F(w[5]));
                return true;
            case "show":
                return Show(w.Length > 1 ? w[1] : null);
        }
        GameObject g = GameObject.Find(w.Length > 1 ? w[1] : "");
        if (g == null) return false;
        tk2dUIToggleButton toggle = g.GetComponent<tk2dUIToggleButton>();
        tk2dUIItem item = g.GetComponent<tk2dUIItem>();
        tk2dButton button = g.GetComponent<tk2dButton>();
        switch (w[0]) {
            case "click":
                // A toggle is tried before a plain item, and an old-style button last; the button
                // gets a press and a release with no frame between them.
                if (toggle != null) toggle.Click();
                else if (item != null) item.Click();
                else if (button != null) { button.Press(); button.Release(); }
                else return false;
                return true;
            case "press":
                if (item != null) item.Press();
                else if (button != null) button.Press();
                else return false;
                return true;
            case "release":
                if (item != null) item.Release();
                else if (button != null) button.Release();
                else return false;
                return true;
            case "stick":
                MPJoystick stick = g.GetComponent<MPJoystick>();
                if (stick == null) return false;
                stick.position = new Vector2(F(w[2]), F(w[3]));
                return true;
        }
        return false;
    }

    /// <summary>Down at one screen point, moved to the other over the given seconds, then up.</summary>
    public static void Drag(Vector2 from, Vector2 to, float seconds) {
        // The drag takes one engine step per interval, and at least one. With a step of 0.02, a
        // half-second drag gives 25 steps. That makes 26 frames with the mouse down, going from
        // the start point to exactly the end point, then one frame with it up.
        int n = Math.Max(1, (int)Math.Round(seconds / Engine.step));
        for (int i = 0; i <= n && !Engine.quitRequested; i++) {
            Input.SetMouse(from + (Vector2)((Vector3)(to - from) * ((float)i / n)), true);
            Engine.Frame();
        }
        Input.SetMouse(to, false);
        Engine.Frame();
    }

    static bool Show(string name) {
        if (name == null) {
            var names = new StringBuilder();
            foreach (GameObject g in Engine.liveObjects) {
                if (g.activeInHierarchy) names.Append(names.Length > 0 ? " " : "").Append(g.name);
            }
            Console.WriteLine(names);
            return true;
        }
        // PARENT/CHILD walks down by name, as the engine's own Find takes a path.
        GameObject o = null;
        // The first part matches any live object with that name, and each later part only a direct
        // child of the previous match, as in StopMenu/continueButton. Array.Find takes the first
        // match in liveObjects order.
        foreach (string part in name.Split('/')) {
            Transform up = o == null ? null : o.transform;
            o = Array.Find(Engine.liveObjects, g => g.name == part && (up == null || g.transform.parent == up));
            if (o == null) break;
        }
        // When no object matches, the whole name is tried as a type in the assembly that holds
        // GameData, and its public static fields are listed; an object match wins over a type.
        Type type = typeof(GameData).Assembly.GetType(name);
        if (o == null && type != null) {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Static)) {
                Console.WriteLine(name + "." + f.Name + " = " + Text(f.GetValue(null)));
            }
            return true;
        }
        if (o == null) return false;
        Transform t = o.transform;
        Console.WriteLine(name + ": position " + t.position + " rotation " + t.rotation.eulerAngles
            + " scale " + t.localScale + " active " + o.activeInHierarchy);
        foreach (Component c in o.GetComponents<Component>()) {
            var line = new StringBuilder("  " + c.GetType().Name + ":" + (c is Behaviour b ? " enabled=" + b.enabled : ""));
            // The loop walks from the component's own class up through its bases and stops at
            // Unity's base classes, so only members the game's classes declare are shown.
            // Transform's properties are skipped, since its position, rotation and scale are
            // printed above.
            for (Type k = c.GetType(); k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType) {
                foreach (FieldInfo f in k.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
                    line.Append(" " + f.Name + "=" + Text(f.GetValue(c)));
                }
                foreach (PropertyInfo p in k.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
                    if (p.CanRead && p.GetIndexParameters().Length == 0 && !(c is Transform)) line.Append(" " + p.Name + "=" + Text(p.GetValue(c)));
                }
            }
            Console.WriteLine(line);
        }
        return true;
    }

    static string Text(object v) {
        if (v is UnityEngine.Object o) return o == null ? "null" : o.name ?? o.GetType().Name;
        if (v is string s) return "\"" + s + "\"";
        // Strings are enumerable too, so they are handled first; dictionaries fall through to
        // ToString. An int array {1, 2} prints as [1, 2], and a length above 1 means a comma goes
        // before the next item.
        if (v is IEnumerable e && !(v is IDictionary)) {
            var items = new StringBuilder("[");
            foreach (object x in e) items.Append(items.Length > 1 ? ", " : "").Append(Text(x));
            return items.Append("]").ToString();
        }
        if (v is IFormattable f) return f.ToString(null, invariant);
        return v == null ? "null" : v.ToString();
    }
}
