// Stand-in for the Unity engine (not the real engine): plain physics, camera, sound, animation
// and the immediate-mode GUI, keeping state and drawing nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Offers colliders, rigidbodies, raycasts and trigger messages worked out on axis-aligned
    /// boxes over a flat floor at height 0, and cameras, animation, audio, GUI and input that only
    /// keep state. The engine loop calls Physics.Simulate once a frame to move bodies and agents
    /// and to send trigger enter and exit.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
        internal bool Live { get { return enabled && !destroyed && gameObject.live && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            // These bounds ignore rotation, unlike Unity, whose bounds enclose the rotated box.
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            // Only lossyScale.x scales the radius here, while Unity uses the largest scale axis.
            get { return new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2 * transform.lossyScale.x); }
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public Vector3 velocity { get; private set; }
        /// <summary>
        /// Here grounded means at most 0.001 high, whereas Unity reports whether the last Move
        /// touched ground.
        /// </summary>
        public bool isGrounded { get { return transform.position.y <= 0.001f; } }

        public override Bounds bounds { get { return new Bounds(transform.position, new Vector3(radius * 2, height, radius * 2)); } }

        // Flat ground at height 0; walls are the other non-trigger colliders.
        public void Move(Vector3 motion)
        {
            Vector3 from = transform.position;
            Vector3 to = from + motion;
            if (to.y < 0) to.y = 0;
            Vector3 flat = new Vector3(motion.x, 0, motion.z);
            // A hit here cancels all horizontal motion, where Unity slides along the wall.
            if (flat.sqrMagnitude > 0 && Physics.Raycast(from + Vector3.up * 0.5f, flat.normalized, out RaycastHit hit, flat.magnitude + radius, this))
            {
                to.x = from.x;
                to.z = from.z;
            }
            transform.position = to;
            velocity = Time.deltaTime > 0 ? (to - from) / Time.deltaTime : Vector3.zero;
        }
    }

    /// <summary>
    /// Bodies here never hit colliders and just stop at height 0, unlike Unity.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;

        public void AddForce(Vector3 force) { velocity += force / mass * Time.frameLength; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> All()
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            // Pairs kept here are never read, so this has no effect, unlike Unity.
            if (collider1 && collider2) ignored.Add((collider1, collider2));
        }

        internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, Collider skip)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in All())
            {
                // Unlike Unity's default, triggers are skipped, and hits test bounding boxes only.
                if (c.isTrigger || c == skip) continue;
                Bounds b = c.bounds;
                float t = b.IntersectRay(origin, dir);
                if (t <= 0 || t > maxDistance || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { collider = c, point = origin + dir * t, distance = t };
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, null);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, null);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, null);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return All().Where(c => (c.bounds.ClosestPoint(position) - position).magnitude <= radius).ToArray();
        }

        // Moves rigidbodies and agents, then sends trigger enter and exit.
        internal static void Simulate()
        {
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.activeInHierarchy))
            {
                foreach (Rigidbody rb in go.components.OfType<Rigidbody>().Where(r => !r.isKinematic && !r.destroyed))
                {
                    if (rb.useGravity) rb.velocity += gravity * Time.deltaTime;
                    Vector3 p = rb.transform.position + rb.velocity * Time.deltaTime;
                    if (p.y < 0)
                    {
                        p.y = 0;
                        rb.velocity = Vector3.zero;
                    }
                    rb.transform.position = p;
                }
                foreach (AI.NavMeshAgent agent in go.components.OfType<AI.NavMeshAgent>().Where(a => a.enabled && !a.destroyed))
                {
                    agent.Step();
                }
            }
            var colliders = All();
            var now = new HashSet<(Collider, Collider)>();
            // Unlike Unity, no Rigidbody is needed and no OnTriggerStay is sent.
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider other in colliders)
                {
                    if (other == trigger || other.gameObject == trigger.gameObject) continue;
                    if (trigger.bounds.Intersects(other.bounds)) now.Add((trigger, other));
                }
            }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                Send(pair.Item1, pair.Item2, "OnTriggerEnter");
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                if (pair.Item1 && pair.Item2) Send(pair.Item1, pair.Item2, "OnTriggerExit");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(Collider trigger, Collider other, string message)
        {
            foreach (Component c in trigger.gameObject.components.ToList()) Engine.Call(c, message, other, false);
            if (!other.isTrigger)
            {
                foreach (Component c in other.gameObject.components.ToList()) Engine.Call(c, message, trigger, false);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            // With no enabled camera tagged MainCamera, this falls back to any camera, whereas
            // Unity returns null.
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")) ?? Object.FindObjectOfType<Camera>(); }
        }
    }



    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;

        public AnimationClip() { }
        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        public string playing;

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name makes a new state here, while Unity returns null.
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }
        /// <summary>
        /// Playing never ends by itself here, whereas Unity's isPlaying turns false when a
        /// non-looping clip finishes.
        /// </summary>
        public bool isPlaying { get { return playing != null; } }
        public bool Play()
        {
            playing = clip ? clip.name : null;
            return clip;
        }
        public void CrossFade(string animation) { playing = animation; }
        public void Stop() { playing = null; }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip() { }
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>Plays nothing: it only counts as playing for its clip's length.</summary>
    public class AudioSource : Behaviour
    {
        float playedAt = float.MinValue;
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public bool isPlaying { get { return clip && (loop ? playedAt > float.MinValue : Time.time < playedAt + clip.length); } }
        public void Play() { playedAt = Time.time; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A blank placeholder picture.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture ? texture.name : "" };
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
    }

    public class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
        public GUIStyle box = new GUIStyle();

        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.TryGetValue(styleName, out GUIStyle s)) styles[styleName] = s = new GUIStyle();
            return s;
        }
    }

    public sealed class GUILayoutOption { }

    /// <summary>Draws nothing: each call's text is kept as the OnGUI text of the frame.</summary>
    public static class GUI
    {
        static GUISkin defaultSkin = new GUISkin();
        public static Color color = Color.white;

        public static GUISkin skin
        {
            get { return defaultSkin; }
            set { defaultSkin = value ?? new GUISkin(); }
        }

        // Text drawn fully transparent is not seen, so it is not kept.
        internal static void Draw(string text) { if (color.a > 0.01f) Engine.guiLines.Add(text); }
        public static void Label(Rect position, string text) { Draw(text); }
        public static void Label(Rect position, string text, GUIStyle style) { Draw(text); }
        public static void Box(Rect position, string text) { Draw(text); }
        public static void Box(Rect position, string text, GUIStyle style) { Draw(text); }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.Draw(text); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
        Mouse0, Mouse1, Mouse2
    }

    /// <summary>Reads what the host feeds: keys down this frame, keys held, and the axes.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return EngineHost.keysDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return EngineHost.keysHeld.Contains(key) || EngineHost.keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static float GetAxis(string axisName)
        {
            if (EngineHost.axes.TryGetValue(axisName, out float v)) return v;
            // Unknown axes give 0 here, where Unity throws. The fallback is raw -1, 0 or 1 from
            // W/S or A/D, unsmoothed and without arrow keys.
            if (axisName == "Vertical") return (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
            if (axisName == "Horizontal") return (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
            return 0;
        }
    }
}
