// Stand-in for the Unity engine (UnityEngine): the frame loop that calls the scripts' messages, runs
// coroutines, destroys objects and loads scenes. The start (example/) registers a builder for each
// scene and drives the frames; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        /// <summary>The fixed step of a frame, in seconds.</summary>
        public const float step = 0.02f;
        public static bool quitRequested { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Action> frameHooks = new List<Action>();
        internal static int frameCount;
        static int building, prefabMode;
        static readonly List<GameObject> waking = new List<GameObject>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<(string name, bool additive, AsyncOperation op)> loads = new List<(string, bool, AsyncOperation)>();
        static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The scene's objects, active or not.</summary>
        public static GameObject[] liveObjects { get { return objects.ToArray(); } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterResource(string path, Object prefab) { resources[path] = prefab; }

        /// <summary>Builds a prefab: the objects made inside are kept out of the scene and get no messages.</summary>
        public static T Prefab<T>(Func<T> build) {
            prefabMode++;
            try { return build(); } finally { prefabMode--; }
        }

        /// <summary>Ends the current run: every object goes without messages, and time, input and loads start over.</summary>
        public static void Reset() {
            foreach (GameObject g in objects) {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear(); scripts.Clear(); doomed.Clear(); loads.Clear(); asyncLoads.Clear(); routines.Clear();
            frameCount = 0;
            Time.time = 0;
            quitRequested = false;
            Application.loadedLevelName = "";
            Input.Reset();
            PlayerPrefs.Reload();
            Physics.touching.Clear();
        }

        public static void Run(float seconds) {
            int n = (int)Math.Round(seconds / step);
            for (int i = 0; i < n && !quitRequested; i++) Frame();
        }

        public static void Frame() {
            frameCount++;
            // Every frame lasts exactly step, so Time.time is frameCount × 0.02 and deltaTime
            // never varies, where Unity follows real elapsed time. For example, Run(1) runs
            // round(1 / 0.02) = 50 frames and leaves Time.time at 1.0.
            Time.time = (float)(frameCount * (double)step);
            Time.deltaTime = step;
            Input.BeginFrame();
            foreach (MonoBehaviour b in scripts.ToArray()) {
                if (!b.started && b.on && !b.destroyed) {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            Physics.Contacts();
            Each("Update");
            foreach (Action hook in frameHooks.ToArray()) hook();
            RunRoutines(false);
            Each("LateUpdate");
            RunRoutines(true);
            for (int i = 0; i < doomed.Count; i++) DestroyNow(doomed[i]);
            doomed.Clear();
            scripts.RemoveAll(b => b.destroyed);
            // Progress rises by a fixed 0.25 at each frame's end, so a LoadLevelAsync scene loads
            // at the fourth frame end after the call and always replaces the scene. In Unity,
            // progress follows the real loading.
            foreach (AsyncOperation op in asyncLoads.ToArray()) {
                op.progress = Math.Min(1f, op.progress + 0.25f);
                if (op.progress >= 1) {
                    asyncLoads.Remove(op);
                    loads.Add((op.scene, false, op));
                }
            }
            while (loads.Count > 0) {
                var load = loads[0];
                loads.RemoveAt(0);
                Load(load.name, load.additive, load.op);
            }
        }

        static void Each(string message) {
            foreach (MonoBehaviour b in scripts.ToArray()) {
                if (b.started && b.on && !b.destroyed) Call(b, message, null);
            }
        }

        // Messages are found by name whatever their access, as the engine does.
        internal static object Call(MonoBehaviour b, string message, object arg) {
            Type type = b.GetType();
            var key = (type, message, arg != null);
            if (!methods.TryGetValue(key, out MethodInfo m)) {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (candidate.Name == message && candidate.GetParameters().Length == (arg != null ? 1 : 0)) m = candidate;
                    }
                }
                methods[key] = m;
            }
            if (m == null) return null;
            try {
                return m.Invoke(b, arg != null ? new[] { arg } : null);
            } catch (TargetInvocationException e) {
                Debug.LogError(type.Name + "." + message + ": " + e.InnerException);
                return null;
            }
        }

        internal static void Created(GameObject go) {
            if (prefabMode > 0) {
                go.prefab = true;
                return;
            }
            objects.Add(go);
            if (building > 0) {
                go.asleep = true;
                waking.Add(go);
            }
        }

        // Objects made inside get Awake and OnEnable once all of them exist, as a loaded scene does.
        static void Build(Action build) {
            building++;
            try { build(); } finally { building--; }
            if (building > 0) return;
            GameObject[] made = waking.ToArray();
            waking.Clear();
            foreach (GameObject g in made) g.asleep = false;
            foreach (GameObject g in made) {
                foreach (Component c in g.components.ToArray()) {
                    if (c is MonoBehaviour b) Refresh(b);
                }
            }
        }

        internal static void RefreshTree(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                if (c is MonoBehaviour b) Refresh(b);
            }
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void Refresh(MonoBehaviour b) {
            if (b.go.prefab || b.go.asleep || b.destroyed) return;
            bool active = b.go.activeInHierarchy;
            if (active && !b.awoken) {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            bool should = b.go.activeInHierarchy && b.enabled && !b.destroyed;
            if (should && !b.on) {
                b.on = true;
                Call(b, "OnEnable", null);
            } else if (!should && b.on) {
                b.on = false;
                Call(b, "OnDisable", null);
            }
        }

        internal static Object Instantiate(Object original) {
            // Only a GameObject or a Component can be cloned here; any other Object, such as a
            // Material, fails this cast, whereas Unity clones it.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            Build(() => {
                root = CloneTree(source, null, map);
                root.name = source.name + "(Clone)";
                foreach (Object made in map.Values) {
                    if (made is Component c && !(made is Transform)) Remap(c, map);
                }
            });
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.self = source.self;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components) {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)c.Copy();
                if (cc is MonoBehaviour b) b.awoken = b.started = b.on = false;
                map[c] = cc;
                copy.Attach(cc);
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // References inside the copied hierarchy point at the copies; event handlers are not copied.
        static void Remap(Component c, Dictionary<Object, Object> map) {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) {
                        f.SetValue(c, mapped);
                    } else if (v is Object[] array) {
                        Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++) {
                            copy.SetValue(array[i] != null && map.TryGetValue(array[i], out Object m) ? m : array[i], i);
                        }
                        f.SetValue(c, copy);
                    } else if (v is Delegate) {
                        f.SetValue(c, null);
                    }
                }
            }
        }

        internal static void Destroy(Object obj) {
            if (Object.IsNull(obj) || doomed.Contains(obj)) return;
            doomed.Add(obj);
        }

        static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            if (obj is GameObject go) {
                var all = new List<GameObject>();
                Collect(go, all);
                var behaviours = new List<MonoBehaviour>();
                foreach (GameObject g in all) {
                    foreach (Component c in g.components) {
                        if (c is MonoBehaviour b) behaviours.Add(b);
                    }
                }
                foreach (MonoBehaviour b in behaviours) {
                    if (b.on) { b.on = false; Call(b, "OnDisable", null); }
                }
                foreach (MonoBehaviour b in behaviours) {
                    if (b.awoken) Call(b, "OnDestroy", null);
                }
                foreach (GameObject g in all) {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParent(null);
            } else if (obj is Component comp && !(obj is Transform)) {
                if (comp is MonoBehaviour b) {
                    if (b.on) { b.on = false; Call(b, "OnDisable", null); }
                    if (b.awoken) Call(b, "OnDestroy", null);
                }
                comp.destroyed = true;
                comp.go.components.Remove(comp);
            }
        }

        static void Collect(GameObject go, List<GameObject> all) {
            all.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, all);
        }

        internal static void QueueLoad(string name, bool additive) { loads.Add((name, additive, null)); }
        internal static void QueueAsync(AsyncOperation op) { asyncLoads.Add(op); }

        static void Load(string name, bool additive, AsyncOperation op) {
            if (!scenes.TryGetValue(name, out Action build)) {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded: it is not a registered scene");
                return;
            }
            if (!additive) {
                foreach (GameObject g in objects.ToArray()) {
                    if (!g.destroyed && g.transform.parent == null && !g.keep) DestroyNow(g);
                }
                Application.loadedLevelName = name;
            }
            Build(build);
            if (op != null) op.isDone = true;
        }

        sealed class Routine {
            internal MonoBehaviour owner;
            internal IEnumerator it;
            internal object wait;
            internal int frame;
            internal float until;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator it) {
            var r = new Routine { owner = owner, it = it };
            if (Advance(r)) routines.Add(r);
            // The returned Coroutine is empty, so a routine that yields it resumes on the next
            // frame, not when the started routine ends as in Unity.
            return new Coroutine();
        }

        static bool Advance(Routine r) {
            bool more;
            try {
                more = r.it.MoveNext();
            } catch (Exception e) {
                Debug.LogError(e);
                more = false;
            }
            if (!more) return false;
            r.wait = r.it.Current;
            r.frame = frameCount + 1;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
            return true;
        }

        static bool Ready(Routine r, bool endOfFrame) {
            if (r.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (r.wait is WaitForSeconds) return Time.time >= r.until - 1e-4f;
            if (r.wait is AsyncOperation op) return op.isDone;
            return frameCount >= r.frame;
        }

        static void RunRoutines(bool endOfFrame) {
            foreach (Routine r in routines.ToArray()) {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed || !r.owner.go.activeInHierarchy) {
                    routines.Remove(r);
                } else if (Ready(r, endOfFrame) && !Advance(r)) {
                    routines.Remove(r);
                }
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }
    public class AsyncOperation : YieldInstruction {
        internal string scene;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.step;
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsEditor, Android }

    public static class Application {
        public static string loadedLevelName { get; internal set; } = "";
        // The desktop player: neither Android nor the editor.
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) {
            var op = new AsyncOperation { scene = name };
            Engine.QueueAsync(op);
            return op;
        }
        public static void Quit() { Engine.quitRequested = true; }
    }

    public static class Resources {
        public static Object Load(string path) {
            Engine.resources.TryGetValue(path, out Object prefab);
            return prefab;
        }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// DrawLine does nothing here; in Unity it draws a line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
