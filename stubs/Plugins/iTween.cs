// Stand-in for the iTween plug-in: a component on the object it moves or scales. Each tween waits its
// delay, interpolates plainly over its time, ends exactly at its target, sends its oncomplete message
// to the object and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
    public enum EaseType { linear, easeOutExpo, easeOutBack }

    string tweenName = "";
    bool scale, begun, stopped;
    Vector3 start, target;
    bool[] axes = new bool[3];
    bool hasTarget;
    float time = 1, delay, elapsed;
    string oncomplete;

    public static Hashtable Hash(params object[] args) {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void Init(GameObject target) { }

    public static void MoveTo(GameObject target, Vector3 position, float time) {
        MoveTo(target, Hash("position", position, "time", time));
    }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false, false); }
    public static void MoveFrom(GameObject target, Vector3 position, float time) {
        Launch(target, Hash("position", position, "time", time), false, true);
    }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true, false); }
    public static void ScaleFrom(GameObject target, Vector3 scale, float time) {
        Launch(target, Hash("x", scale.x, "y", scale.y, "z", scale.z, "time", time), true, true);
    }

    public static void Stop(GameObject target) { StopByName(target, null); }
    public static void StopByName(string name) {
        foreach (GameObject g in Engine.objects.ToArray()) StopByName(g, name);
    }
    public static void StopByName(GameObject target, string name) {
        foreach (iTween t in target.GetComponents<iTween>()) {
            if (name == null || t.tweenName == name) t.Halt();
        }
    }

    static float Number(object value) { return Convert.ToSingle(value); }

    // Hash has already made the keys lower case.
    static void Launch(GameObject target, Hashtable keys, bool scale, bool from) {
        iTween t = target.AddComponent<iTween>();
        t.scale = scale;
        if (keys["name"] is string n) t.tweenName = n;
        // A speed key is ignored and only time sets the duration, while iTween can derive the
        // duration from speed.
        if (keys.ContainsKey("time")) t.time = Number(keys["time"]);
        if (keys.ContainsKey("delay")) t.delay = Number(keys["delay"]);
        // Only the oncomplete key is read, and an oncompletetarget key is ignored. The message
        // therefore always goes to the tweened object, while iTween sends it to the given target.
        t.oncomplete = keys["oncomplete"] as string;
        float[] goal = new float[3];
        if (keys["position"] is Vector3 p) {
            goal = new[] { p.x, p.y, p.z };
            t.axes = new[] { true, true, true };
        }
        string[] names = { "x", "y", "z" };
        for (int i = 0; i < 3; i++) {
            if (!keys.ContainsKey(names[i])) continue;
            t.axes[i] = true;
            goal[i] = Number(keys[names[i]]);
        }
        t.hasTarget = t.axes[0] || t.axes[1] || t.axes[2];
        t.target = new Vector3(goal[0], goal[1], goal[2]);
        if (from && t.hasTarget) {
            // The From forms jump to the given value and tween back to where the object was.
            Vector3 now = t.Current;
            Vector3 given = Pick(now, t.target, t.axes);
            t.target = now;
            t.axes = new[] { true, true, true };
            t.Apply(given);
        }
    }

    static Vector3 Pick(Vector3 keep, Vector3 value, bool[] axes) {
        return new Vector3(axes[0] ? value.x : keep.x, axes[1] ? value.y : keep.y, axes[2] ? value.z : keep.z);
    }

    Vector3 Current { get { return scale ? transform.localScale : transform.position; } }
    void Apply(Vector3 v) {
        if (scale) transform.localScale = v; else transform.position = v;
    }

    void Halt() {
        stopped = true;
        enabled = false;
        Destroy(this);
    }

    void Update() {
        if (stopped) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay - 1e-4f) return;
        if (!begun) {
            begun = true;
            start = Current;
            target = Pick(start, target, axes);
        }
        // Interpolation is always linear and any easetype key is ignored; iTween applies the given
        // ease, and easeOutExpo by default.
        float k = time <= 0 ? 1 : Math.Min(1, (elapsed - delay) / time);
        if (hasTarget) Apply(k >= 1 ? target : Vector3.Lerp(start, target, k));
        if (k >= 1) {
            stopped = true;
            Destroy(this);
            if (oncomplete != null) gameObject.SendMessage(oncomplete);
        }
    }
}
