// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms.
// Scene objects live in Engine's lists; prefabs are kept apart and only copied by Instantiate.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }
        internal Object Copy() {
            Object o = (Object)MemberwiseClone();
            o.id = ++lastId;
            return o;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, prefab, asleep, keep;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name) {
            this.name = name;
            transform = new Transform();
            transform.go = this;
            components.Add(transform);
            Engine.Created(this);
        }
        public GameObject() : this("New Game Object") { }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy {
            get { return !destroyed && self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActive(bool value) {
            if (self == value) return;
            self = value;
            Engine.RefreshTree(this);
        }

        public T GetComponent<T>() where T : Component {
            foreach (Component c in components) {
                if (c is T t && !c.destroyed) return t;
            }
            return null;
        }
        public T[] GetComponents<T>() where T : Component {
            return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)c).ToArray();
        }
        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            Attach(c);
            return c;
        }
        internal void Attach(Component c) {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b && !prefab) {
                Engine.scripts.Add(b);
                if (!asleep) Engine.Refresh(b);
            }
        }

        public static GameObject Find(string name) {
            foreach (GameObject g in Engine.objects) {
                if (g.name == name && g.activeInHierarchy) return g;
            }
            return null;
        }
        /// <summary>
        /// Any tag gives the matching objects or an empty array in this stub, unlike Unity, which
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject g in Engine.objects) {
                if (g.tag == tag && g.activeInHierarchy) found.Add(g);
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName) { Send(methodName, null); }
        // Each live script on the object gets the message; arg, when given, is its one parameter.
        internal void Send(string message, object arg) {
            foreach (Component c in components.ToArray()) {
                if (c is MonoBehaviour b && !b.destroyed) Engine.Call(b, message, arg);
            }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    }

    public class Component : Object {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public Renderer renderer { get { return go.renderer; } }
        public Rigidbody rigidbody { get { return go.rigidbody; } }
        public Collider collider { get { return go.collider; } }
        public Camera camera { get { return go.camera; } }
        public AudioSource audio { get { return go.audio; } }
    }

    public class Behaviour : Component {
        bool isEnabled = true;
        public bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour b) Engine.Refresh(b);
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, on;
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
    }

    public enum Space { World, Self }

    public sealed class Transform : Component {
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        Transform par;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }

        public Vector3 position {
            get { return par == null ? lp : par.position + par.rotation * Vector3.Scale(par.lossyScale, lp); }
            set {
                if (par == null) { lp = value; return; }
                lp = Divide(Quaternion.Inverse(par.rotation) * (value - par.position), par.lossyScale);
            }
        }
        public Quaternion rotation {
            get { return par == null ? lr : par.rotation * lr; }
            set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }
        public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

        // Setting the parent keeps the world position, rotation and scale.
        public Transform parent {
            get { return par; }
            set {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                SetParent(value);
                position = p;
                rotation = r;
                ls = par == null ? s : Divide(s, par.lossyScale);
            }
        }
        internal void SetParent(Transform value) {
            if (par != null) par.children.Remove(this);
            par = value;
            if (par != null) par.children.Add(this);
        }

        public Transform root { get { return par == null ? this : par.root; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 forward {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }
        public Vector3 up {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }
        public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position, Vector3.up); }
        public void Translate(Vector3 translation, Space relativeTo) {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }
    }
}
