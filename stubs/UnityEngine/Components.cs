// Stand-in for the Unity engine (UnityEngine): the components whose data the scripts read and write.
// They hold their values only: nothing is drawn or played.
namespace UnityEngine {
    public sealed class Camera : Behaviour {
        public float aspect = 1.5f;
        // One orthographic mapping: the screen is 960 x 640 pixels, 100 pixels to a world unit,
        // centred on the camera and turned with it.
        const float width = 960, height = 640, pixelsPerUnit = 100;

        public static Camera main {
            get {
                foreach (GameObject g in Engine.objects) {
                    Camera c = g.GetComponent<Camera>();
                    if (g.tag == "MainCamera" && c != null && c.enabled && g.activeInHierarchy) return c;
                }
                return null;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            return transform.position + transform.rotation * new Vector3((p.x - width / 2) / pixelsPerUnit, (p.y - height / 2) / pixelsPerUnit, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(v.x * pixelsPerUnit + width / 2, v.y * pixelsPerUnit + height / 2, v.z);
        }
        public Ray ScreenPointToRay(Vector3 p) {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
        }
    }

    public sealed class AudioSource : Behaviour {
        public bool mute, loop;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets isPlaying, and only Stop clears it; in Unity a clip that does not loop
        /// stops on its own and isPlaying turns false.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class Light : Behaviour { }
    public sealed class Projector : Behaviour { }

    public sealed class Renderer : Component {
        Material own;
        public bool enabled = true;
        /// <summary>
        /// The first read makes a new empty Material, and later reads return it; Unity instead
        /// gives a copy of the renderer's shared material.
        /// </summary>
        public Material material { get { return own ?? (own = new Material()); } set { own = value; } }
    }

    public sealed class Material : Object {
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }

    public sealed class Mesh : Object {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public int[] triangles = new int[0];
        public void Clear() {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
            triangles = new int[0];
        }
    }

    public sealed class MeshFilter : Component {
        public Mesh mesh;
    }

    public sealed class WheelCollider : Component {
        public float motorTorque, brakeTorque, steerAngle;
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public sealed class Rigidbody : Component {
        public Vector3 velocity, centerOfMass;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }
}
