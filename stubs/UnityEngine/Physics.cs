// Stand-in for the Unity engine (UnityEngine): plain physics. A collider is an axis-aligned box at its
// object's position, sized by its lossy scale; rays hit the nearest box they do not start in. Each
// frame, free rigidbodies move by their velocity unless that runs into a solid box, and overlapping
// boxes get the trigger or collision messages. There is no gravity and no other dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct Ray {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>
    /// Only point, collider and an internal distance are kept here, while Unity's RaycastHit also
    /// gives a normal and more, and its distance is public.
    /// </summary>
    public struct RaycastHit {
        public Vector3 point;
        public Collider collider;
        internal float distance;
    }

    /// <summary>
    /// Only the other object and its collider are set in this stub, while Unity's Collision also
    /// carries contact points, relative velocity and impulse.
    /// </summary>
    public sealed class Collision {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
    }

    /// <summary>
    /// This stub has one concrete box class, while Unity's Collider is a base class for box,
    /// sphere, capsule and mesh colliders.
    /// </summary>
    public sealed class Collider : Component {
        public bool isTrigger;

        internal Vector3 center { get { return transform.position; } }
        internal Vector3 extents {
            get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2; }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
            hitInfo = new RaycastHit();
            if (!Hit(ray.origin, ray.direction, maxDistance, out float t)) return false;
            hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, collider = this, distance = t };
            return true;
        }

        // Slab test; a ray that starts inside the box does not hit it.
        bool Hit(Vector3 o, Vector3 d, float max, out float t) {
            Vector3 c = center, e = extents;
            float[] oc = { o.x, o.y, o.z }, dc = { d.x, d.y, d.z }, cc = { c.x, c.y, c.z }, ec = { e.x, e.y, e.z };
            t = 0;
            bool inside = true;
            float near = 0, far = max;
            for (int i = 0; i < 3; i++) {
                float lo = cc[i] - ec[i], hi = cc[i] + ec[i];
                if (oc[i] <= lo || oc[i] >= hi) inside = false;
                if (Math.Abs(dc[i]) < 1e-9f) {
                    if (oc[i] < lo || oc[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - oc[i]) / dc[i], t2 = (hi - oc[i]) / dc[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            t = near;
            return !inside;
        }

        internal static bool Overlap(Collider a, Collider b) {
            Vector3 d = a.center - b.center, ea = a.extents, eb = b.extents;
            return Math.Abs(d.x) < ea.x + eb.x && Math.Abs(d.y) < ea.y + eb.y && Math.Abs(d.z) < ea.z + eb.z;
        }
    }

    public static class Physics {
        internal static readonly Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

        static List<Collider> Colliders() {
            var all = new List<Collider>();
            foreach (GameObject g in Engine.objects) {
                Collider c = g.GetComponent<Collider>();
                if (c != null && g.activeInHierarchy) all.Add(c);
            }
            return all;
        }

        /// <summary>
        /// This stub returns hits sorted nearest first, while Unity returns RaycastAll results in
        /// no guaranteed order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) {
            return Cast(origin, direction, float.PositiveInfinity).ToArray();
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) {
            return Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance) {
            var hits = new List<RaycastHit>();
            Ray ray = new Ray(origin, direction);
            foreach (Collider c in Colliders()) {
                if (c.Raycast(ray, out RaycastHit hit, maxDistance)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        internal static void Contacts() {
            List<Collider> all = Colliders();
            foreach (GameObject g in Engine.objects.ToArray()) {
                Rigidbody body = g.GetComponent<Rigidbody>();
                if (body == null || !g.activeInHierarchy || body.isKinematic || body.constraints == RigidbodyConstraints.FreezeAll
                    || body.velocity == Vector3.zero) continue;
                Vector3 from = g.transform.position;
                g.transform.position = from + body.velocity * Time.deltaTime;
                Collider own = g.GetComponent<Collider>();
                if (own != null && all.Exists(c => c != own && !c.isTrigger && Collider.Overlap(own, c))) {
                    g.transform.position = from;
                    body.velocity = Vector3.zero;
                }
            }
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < all.Count; i++) {
                for (int j = i + 1; j < all.Count; j++) {
                    Collider a = all[i], b = all[j];
                    if (a.rigidbody == null && b.rigidbody == null) continue;
                    if (Collider.Overlap(a, b)) now[(Math.Min(a.id, b.id), Math.Max(a.id, b.id))] = (a, b);
                }
            }
            foreach (var pair in touching) {
                if (!now.ContainsKey(pair.Key)) Send(pair.Value.Item1, pair.Value.Item2, "Exit");
            }
            var before = new HashSet<(int, int)>(touching.Keys);
            touching.Clear();
            foreach (var pair in now) {
                touching[pair.Key] = pair.Value;
                if (!before.Contains(pair.Key)) Send(pair.Value.Item1, pair.Value.Item2, "Enter");
            }
        }

        static void Send(Collider a, Collider b, string phase) {
            bool trigger = a.isTrigger || b.isTrigger;
            SendTo(a, b, trigger, phase);
            SendTo(b, a, trigger, phase);
        }

        static void SendTo(Collider to, Collider other, bool trigger, string phase) {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            object arg = trigger ? (object)other : new Collision { gameObject = other.gameObject, collider = other };
            to.gameObject.Send((trigger ? "OnTrigger" : "OnCollision") + phase, arg);
        }
    }
}
