// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): a plain scene played by Engine.Step.
// No rendering, sound or gravity (sounds and gizmos print a line); Physics.Raycast tests box colliders,
// and triggers and particle hits come through SendMessage, as physics would send them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host side, for the example and the tests.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static List<Func<bool>> tickers = new List<Func<bool>>();
        internal static double time;

        internal static IEnumerable<Component> Active => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components);

        /// <summary>Runs frames: Start, Update, rigidbodies, tweens, then timers, coroutines, destroys.</summary>
        public static void Step(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--)
            {
                time += Time.deltaTime;
                foreach (Component c in Active.ToList())
                {
                    // Bodies here move only by velocity and drag, with no gravity and no
                    // collisions, unlike Unity, where a non-kinematic body falls under gravity by
                    // default.
                    if (c is Rigidbody body && !body.isKinematic)
                    {
                        body.velocity *= 1 / (1 + body.drag * Time.deltaTime);
                        body.transform.position += body.velocity * Time.deltaTime;
                    }
                    else if (c is MonoBehaviour b && b && b.enabled)
                    {
                        if (!b.started)
                        {
                            b.started = true;
                            b.Call("Start");
                        }
                        b.Call("Update");
                    }
                }
                List<Func<bool>> due = tickers;
                tickers = new List<Func<bool>>();
                tickers.AddRange(due.OrderBy(tick => tick.Target is not YieldInstruction).Where(tick => tick()).ToList());
                Input.was = (bool[])Input.held.Clone();
            }
        }

        public static void Clear()
        {
            objects.Clear();
            tickers.Clear();
            Input.held = new bool[3];
            Input.was = new bool[3];
        }

        internal static void After(float delay, Object owner, Action action)
        {
            double due = time + delay - 0.001;
            tickers.Add(() =>
            {
                if (time >= due && owner)
                {
                    action();
                }
                return time < due && owner;
            });
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied here: a component passed as the original gives null
            // and the next line throws, while Unity clones the component's whole GameObject and
            // returns the matching component.
            GameObject copy = Copy(original as GameObject, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.components.Clear();
            foreach (Component c in original.components)
            {
                // The clone is shallow, so its fields still point at the original's objects, where
                // Unity redirects references inside the copied hierarchy to the copies; the
                // started flag is copied too, so a clone of a started behaviour never gets Start,
                // unlike Unity.
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            Engine.After(t, obj, () => Remove(obj));
        }

        static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            else if (obj is GameObject o)
            {
                Engine.objects.Remove(o);
                o.transform.parentTransform?.children.Remove(o.transform);
                o.components.ForEach(k => k.destroyed = true);
                o.transform.children.ToList().ForEach(child => Remove(child.gameObject));
            }
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Active.OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (!transform.parentTransform || transform.parentTransform.gameObject.activeInHierarchy);

        /// <summary>
        /// Nothing here calls Awake, OnEnable or OnDisable, on activation or anywhere else, unlike
        /// Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A name that no behaviour has is passed over silently here, while Unity logs an error
            // by default when a message has no receiver.
            components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call(methodName, value));
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Inactive children are included here, while Unity's call without arguments leaves them
        /// out.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => transform.Tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }

        public void Invoke(string methodName, float time) => Engine.After(time, this, () => Call(methodName));

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.After(time, this, () =>
            {
                Call(methodName);
                InvokeRepeating(methodName, repeatRate, repeatRate);
            });
        }

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Only destroying the behaviour ends the coroutine here; Unity also stops it when
                // the GameObject is deactivated, and runs a yielded IEnumerator as a nested
                // coroutine, which is not done here.
                Engine.tickers.Add(() => this && ((routine.Current as YieldInstruction)?.keepWaiting == true || routine.MoveNext()));
            }
        }
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting => false;
    }

    public class WaitForSeconds : YieldInstruction
    {
        readonly double due;

        public WaitForSeconds(float seconds) => due = Engine.time + seconds - 0.001;

        internal override bool keepWaiting => Engine.time < due;
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Vector3 lossyScale => parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale;

        public Vector3 position
        {
            get => parentTransform ? parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition) : localPosition;
            set => localPosition = parentTransform ? parentTransform.Local(value - parentTransform.position) : value;
        }

        public Quaternion rotation
        {
            get => parentTransform ? parentTransform.rotation * localRotation : localRotation;
            set => localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles => localRotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
            localScale = p ? Vector3.Scale(worldScale, Inverse(p.lossyScale)) : worldScale;
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        internal Vector3 Local(Vector3 v) => Vector3.Scale(Quaternion.Inverse(rotation) * v, Inverse(lossyScale));

        internal IEnumerable<Transform> Tree() => children.SelectMany(c => c.Tree()).Prepend(this);

        static Vector3 Inverse(Vector3 v) => new Vector3(1 / v.x, 1 / v.y, 1 / v.z);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => this * (1 / magnitude);

        public float this[int index]
        {
            get => index == 0 ? x : index == 1 ? y : z;
            set => this = new Vector3(index == 0 ? value : x, index == 1 ? value : y, index == 2 ? value : z);
        }

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion Euler(Vector3 euler)
        {
            Vector3 h = euler * (MathF.PI / 360);
            return new Quaternion(0, MathF.Sin(h.y), 0, MathF.Cos(h.y)) * new Quaternion(MathF.Sin(h.x), 0, 0, MathF.Cos(h.x)) * new Quaternion(0, 0, MathF.Sin(h.z), MathF.Cos(h.z));
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 e = new Vector3(MathF.Asin(Math.Clamp(2 * (x * w - y * z), -1, 1)), MathF.Atan2(2 * (x * z + y * w), 1 - 2 * (x * x + y * y)), MathF.Atan2(2 * (x * y + z * w), 1 - 2 * (x * x + z * z))) * (180 / MathF.PI);
                return new Vector3((e.x + 360) % 360, (e.y + 360) % 360, (e.z + 360) % 360);
            }
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        internal static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t, r = 1 - t;
            Quaternion q = new Quaternion(a.x * r + b.x * s, a.y * r + b.y * s, a.z * r + b.z * s, a.w * r + b.w * s);
            float m = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color red => new Color { r = 1, a = 1 };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct Plane
    {
        Vector3 normal;
        float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            enter = along == 0 ? 0 : -(Vector3.Dot(ray.origin, normal) + distance) / along;
            return enter > 0;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (BoxCollider box in Engine.Active.OfType<BoxCollider>().Where(b => b.enabled))
            {
                Vector3 o = box.transform.Local(origin - box.transform.position), d = box.transform.Local(direction.normalized);
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    // Each box is taken as the unit cube around its transform, and near starts at
                    // 0, so a ray whose origin is inside a box hits it, unlike Unity, where a ray
                    // does not detect a collider it starts inside.
                    float a = (-0.5f - o[i]) / d[i], b = (0.5f - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (near <= far && near < nearest)
                {
                    nearest = near;
                    hitInfo.transform = box.transform;
                }
            }
            return hitInfo.transform;
        }
    }

    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f, farClipPlane = 1000;

        public static Camera main => Engine.Active.OfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = MathF.Tan(MathF.PI / 6);
            Vector3 view = new Vector3((2 * position.x / Screen.width - 1) * h * Screen.width / Screen.height, (2 * position.y / Screen.height - 1) * h, 1);
            return transform.position + transform.rotation * view * position.z;
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), ScreenToWorldPoint(new Vector3(position.x, position.y, 1)) - transform.position);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed here, while Unity reports the real window size.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public float drag;
        public bool isKinematic;
        internal Vector3 velocity;

        /// <summary>
        /// Mass is ignored here, as if it were 1, while Unity's default force mode divides the
        /// force by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material : Object { }

    public class Mesh : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound: {clip.name}");
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool[] held = new bool[3], was = new bool[3];

        public static int touchCount => 0;

        public static void SetMouseButton(int button, bool isHeld) => held[button] = isHeld;

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => held[button] && !was[button];
        public static bool GetMouseButtonUp(int button) => !held[button] && was[button];
        public static Touch GetTouch(int index) => default;
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public enum TouchPhase { Began, Moved, Ended }

    public static class Time
    {
        /// <summary>
        /// Each frame here lasts a fixed 0.02 s, while Unity's deltaTime changes from frame to
        /// frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"gizmo: line {from} to {to}");

        public static void DrawWireSphere(Vector3 center, float radius) => Console.WriteLine($"gizmo: sphere at {center}, radius {radius}");
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        float fill;

        public float fillAmount
        {
            get => fill;
            set => fill = Math.Clamp(value, 0, 1);
        }
    }
}
