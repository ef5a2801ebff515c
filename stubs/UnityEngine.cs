// A plain stand-in of the Unity engine: only the members that the scripts in src/ call, and the
// little a host needs to drive them. No physics step, rendering or audio: example/ does that part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 left => new Vector2(-1, 0);
        public float sqrMagnitude => x * x + y * y;
        /// <summary>
        /// A zero vector gives NaN components in this stub, whereas Unity's normalized returns the
        /// zero vector.
        /// </summary>
        public Vector2 normalized => this / (float)Math.Sqrt(sqrMagnitude);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static float Distance(Vector3 a, Vector3 b) =>
            (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        // As the engine does: about z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => About(0, 1, 0, y) * About(1, 0, 0, x) * About(0, 0, 1, z);
        static Quaternion About(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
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
        public static Color blue => new Color { b = 1, a = 1 };
    }

    public static class Mathf
    {
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        // Halves go to the even number, as in the engine.
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed at 0.02 in every callback in this stub. In Unity only FixedUpdate sees the
        /// fixed step, and Update sees the measured frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        /// <summary>The frames so far: the host counts them.</summary>
        public static int frameCount;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        public static int Range(int min, int max) => source.Next(min, max);
    }

    public static class Debug
    {
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public static class Application
    {
        public static void LoadLevel(string name) => SceneManager.Load(name);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class HideInInspector : Attribute { }

    public class Object
    {
        public string name;

        /// <summary>
        /// Copies here are shallow, take no children and run no Awake. Unity clones the whole
        /// hierarchy, copies serialized fields deeply and calls Awake on an active copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.components.Clear();
            foreach (var component in original.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.parent = null;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public int layer;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        /// <summary>
        /// Only the flag changes here, whereas Unity also calls OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Calls the method of that name, private or not, on each script of an active object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeSelf) return;
            foreach (var script in components.OfType<MonoBehaviour>().ToArray())
            {
                var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A method that no script has is passed over silently here. By default, Unity's
                // SendMessage logs an error when no script receives it.
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        /// <summary>A link only: positions are kept in the world, so moving a parent leaves its children.</summary>
        public Transform parent;

        public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void Translate(Vector3 translation) => position = position + rotation * translation;
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        /// <summary>
        /// This changes the velocity at once and never moves the body. Unity stores the force and
        /// applies it in the next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity = velocity + force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The body on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1 / Vector3.Distance(default, direction));
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>The nearest box collider of an active object on a masked layer that the ray enters within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            float nearest = float.PositiveInfinity;
            foreach (var o in SceneManager.objects)
            {
                var box = o.GetComponent<BoxCollider2D>();
                if (box == null || !o.activeSelf || ((1 << o.layer) & layerMask) == 0) continue;
                Vector3 p = o.transform.position, scale = o.transform.localScale;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                Slab(origin.x, direction.x, p.x + box.offset.x * scale.x, Math.Abs(box.size.x * scale.x) / 2, ref enter, ref exit);
                Slab(origin.y, direction.y, p.y + box.offset.y * scale.y, Math.Abs(box.size.y * scale.y) / 2, ref enter, ref exit);
                // A box the ray starts inside is missed here because its enter is negative, and
                // box rotation is ignored. By default, Unity's Raycast reports a hit at the start
                // point in that case.
                if (enter >= 0 && enter <= exit && enter <= distance && enter < nearest)
                {
                    nearest = enter;
                    hit.point = origin + direction * enter;
                    hit.collider = box;
                }
            }
            return hit;
        }

        // Narrows [enter, exit] to where the ray is inside the box along one axis.
        static void Slab(float origin, float direction, float centre, float half, ref float enter, ref float exit)
        {
            if (direction == 0)
            {
                if (Math.Abs(origin - centre) > half) enter = float.PositiveInfinity;
                return;
            }
            float a = (centre - half - origin) / direction, b = (centre + half - origin) / direction;
            enter = Math.Max(enter, Math.Min(a, b));
            exit = Math.Min(exit, Math.Max(a, b));
        }
    }

    public static class Input
    {
        /// <summary>The axes the host holds at a value.</summary>
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>The keys pressed down in this frame; the host clears them after it.</summary>
        public static readonly HashSet<string> keysDown = new HashSet<string>();

        /// <summary>
        /// An axis never set reads 0 in this stub, whereas Unity throws for an axis name not set up
        /// in its input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetKeyDown(string name) => keysDown.Contains(name);
    }

    public class Material : Object { }

    public class Mesh : Object
    {
        public Vector2[] uv;
        public int[] triangles;
    }

    public class LineRenderer : Component
    {
        public float startWidth, endWidth;
        public Color startColor, endColor;
        public Material material;
        Vector3[] positions = new Vector3[0];

        public int numPositions { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>No sound: the clips played are noted.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The objects made so far: the scene.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>The scene a script last asked for, by build index or name, for the host to build.</summary>
        public static object requested;

        public static void LoadScene(int sceneBuildIndex) => Load(sceneBuildIndex);

        internal static void Load(object scene)
        {
            // Objects are dropped at once here, whereas Unity finishes a LoadScene in the next
            // frame and keeps the old scene until then.
            objects.Clear();
            requested = scene;
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action listeners;
            public void AddListener(Action call) => listeners += call;
            public void Invoke() => listeners?.Invoke();
        }
    }
}
