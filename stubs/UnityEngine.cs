// Stand-in for the Unity engine's scripting API (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the
// members that src/ calls, plus Engine, the host side that example/ and the tests use to build a scene, set inspector
// values and run frames. Nothing is drawn: renderers, sprites and canvases only hold their values, the animator only
// keeps its parameters (there are no clips), and AudioSource prints what it plays, as the speaker would sound it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Object
    {
        /// <summary>
        /// A component's name here is its own field, unset unless assigned; in Unity a component's
        /// name is its game object's.
        /// </summary>
        public string name;
        /// <summary>
        /// Takes only a GameObject and only flags it; Engine.Step drops it from Objects at the end
        /// of the frame. Unity's Destroy takes any Object and an optional delay.
        /// </summary>
        public static void Destroy(GameObject obj) => obj.destroyed = true;
        public static T FindObjectOfType<T>() where T : Object => Engine.All<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        public int layer;
        public bool activeSelf = true;
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }
        /// <summary>
        /// Only sets the flag; unlike Unity, no OnEnable or OnDisable is sent.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }
    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
        internal void Call(string message) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
    public class StateMachineBehaviour : Object { }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 up => rotation * new Vector3(0, 1, 0);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float half = angle * Mathf.Deg2Rad / 2, s = MathF.Sin(half) / MathF.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
        }
        // Rotations here are all about z, so x and y are not taken.
        public static Quaternion Euler(float x, float y, float z) => AngleAxis(z, Vector3.forward);
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            var q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
        /// <summary>
        /// Only the z angle is derived, from z and w; x and y are always 0, unlike Unity, which
        /// gives all three.
        /// </summary>
        public Vector3 eulerAngles => new Vector3(0, 0, (2 * MathF.Atan2(z, w) * Mathf.Rad2Deg + 720) % 360);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI, Deg2Rad = MathF.PI / 180;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 360) % 360;
            return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
        }
    }
    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// Excludes max, as NextDouble stays below 1; Unity's float Range includes it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }
    public static class Time { public static float deltaTime { get; internal set; } }
    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum KeyCode { H }
    public static class Input
    {
        // Host side: the mouse and key for the next frame; the button's down and up follow from the last frame's.
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static KeyCode? keyPressed;
        static bool was, held;
        internal static void NextFrame() { was = held; held = mouseHeld; }
        public static bool GetKeyDown(KeyCode key) => keyPressed == key;
        /// <summary>
        /// The button number is ignored and every button reads the one held flag, unlike Unity,
        /// which keeps buttons 0, 1 and 2 apart.
        /// </summary>
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonDown(int button) => held && !was;
        public static bool GetMouseButtonUp(int button) => was && !held;
    }
    public static class Screen { public static int width = 800, height = 450; }
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => Object.FindObjectOfType<Camera>();
        /// <summary>
        /// Orthographic only and ignoring the camera's rotation; Unity also handles perspective
        /// cameras and rotated views.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            float height = 2 * orthographicSize;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * height * aspect, c.y + (p.y / Screen.height - 0.5f) * height, c.z + p.z);
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Only parameters are kept, with no states or transitions, so a trigger stays set until
        /// ResetTrigger; in Unity a transition consumes it. A parameter never set reads false or 0.
        /// </summary>
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public bool applyRootMotion;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
    }

    public class BoxCollider2D : Behaviour { public Vector2 size; }
    public struct RaycastHit2D
    {
        public Transform transform;
        public Vector2 centroid, point;
    }
    public static class Physics2D
    {
        // The scripts cast with a zero direction only: every enabled box on an active object that overlaps the circle.
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var box in Engine.All<BoxCollider2D>().Where(b => b.enabled))
            {
                var t = box.transform;
                var r = t.rotation;
                // The circle's centre in the box's own frame, and the box's point nearest to it.
                var local = new Quaternion(-r.x, -r.y, -r.z, r.w) * ((Vector3)origin - t.position);
                float hx = MathF.Abs(box.size.x * t.localScale.x) / 2, hy = MathF.Abs(box.size.y * t.localScale.y) / 2;
                var near = new Vector3(Math.Clamp(local.x, -hx, hx), Math.Clamp(local.y, -hy, hy), 0);
                var gap = local - near;
                if (gap.x * gap.x + gap.y * gap.y <= radius * radius)
                    hits.Add(new RaycastHit2D { transform = t, centroid = origin, point = t.position + r * near });
            }
            return hits.ToArray();
        }
    }
    /// <summary>
    /// Draws nothing; Unity draws the line in the editor's scene view.
    /// </summary>
    public static class Debug { public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { } }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
    }
    public class Sprite : Object { }
    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }
    public class Canvas : Behaviour { }
    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }
    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public bool playOnAwake, loop, isPlaying;
        public float volume = 1;
        public AudioClip clip;
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("♪ " + clip.name);
        }
        public void Stop()
        {
            if (isPlaying) Console.WriteLine("♪ " + clip.name + " stops");
            isPlaying = false;
        }
    }

    /// <summary>
    /// The host side: the scene's objects, the frame loop with its coroutines, scene loading, and inspector values.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        /// <summary>Builds scene N, as loading the editor's scene would; Load calls it on an empty scene.</summary>
        public static Action<int> BuildScene;
        internal static int scene, pending = -1;
        static int frame;
        static double clock;
        class Routine { public MonoBehaviour owner; public IEnumerator steps; public double wake; public int frame; }
        static readonly List<Routine> routines = new List<Routine>();

        internal static List<T> All<T>() => Objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToList();

        public static void Load(int index)
        {
            Objects.Clear();
            routines.Clear();
            scene = index;
            pending = -1;
            BuildScene(index);
        }

        /// <summary>
        /// One frame: a pending scene load, Awake for new scripts, Start before their first Update, Update, coroutines
        /// that are due, then destroyed objects are gone.
        /// </summary>
        public static void Step(float deltaTime)
        {
            if (pending >= 0) Load(pending);
            frame++;
            clock += deltaTime;
            Time.deltaTime = deltaTime;
            Input.NextFrame();
            var scripts = All<MonoBehaviour>();
            // Awake waits for the next Step here, while Unity calls it as the component is added;
            // a script added during this frame's Update is not in this list and waits as well.
            foreach (var s in scripts.Where(s => !s.awoken)) { s.awoken = true; s.Call("Awake"); }
            foreach (var s in scripts.Where(s => !s.started && s.enabled)) { s.started = true; s.Call("Start"); }
            foreach (var s in scripts.Where(s => s.enabled)) s.Call("Update");
            foreach (var r in routines.Where(r => r.frame < frame && clock >= r.wake - 1e-6).ToList())
            {
                routines.Remove(r);
                if (!r.owner.gameObject.destroyed) Advance(r);
            }
            Objects.RemoveAll(o => o.destroyed);
            Input.keyPressed = null;
        }

        internal static void Run(MonoBehaviour owner, IEnumerator steps) => Advance(new Routine { owner = owner, steps = steps });
        static void Advance(Routine r)
        {
            if (!r.steps.MoveNext()) return;
            r.wake = clock + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
            r.frame = frame;
            routines.Add(r);
        }

        /// <summary>
        /// Sets inspector values as a scene file would: each property of values names a field of target, private
        /// ones too; lists and serializable classes or structs are built from arrays and anonymous objects.
        /// </summary>
        public static T Set<T>(this T target, object values)
        {
            foreach (var p in values.GetType().GetProperties())
            {
                var field = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                field.SetValue(target, Convert(p.GetValue(values), field.FieldType));
            }
            return target;
        }
        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IEnumerable)value) list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            if (value is IConvertible) return System.Convert.ChangeType(value, type);
            return Set(Activator.CreateInstance(type, true), value);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component { public float fillAmount = 1; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
        /// <summary>The load happens at the start of the next frame, as in the engine.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
    }
}
