// Stand-in for the Unity engine's UnityEngine namespace, not the engine: only the members that the
// game's scripts call, plus EngineLoop, a small frame loop (Awake, Start, Update, coroutines) so the
// scripts run outside Unity. There is no physics and no rendering: the start sends the contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public string name;

        /// <summary>A destroyed GameObject, with its children, leaves the scene at once.</summary>
        public static void Destroy(Object obj) {
            if (obj is GameObject go) {
                go.SetActive(false);
                EngineLoop.objects.Remove(go);
                foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject);
            }
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            EngineLoop.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { activeSelf = value; }
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        /// <summary>Itself, then its children depth first, active or not.</summary>
        public T GetComponentInChildren<T>() where T : Component {
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>Calls the method of that name, public or private, on each MonoBehaviour of the object.</summary>
        public void SendMessage(string methodName, object value) {
            if (!EngineLoop.objects.Contains(this)) return;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) EngineLoop.Call(behaviour, methodName, value);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return EngineLoop.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
    }

    /// <summary>Positions add up through the parents; their rotation and scale are not applied.</summary>
    public class Transform : Component {
        private Transform parentTransform;
        private Vector3 euler;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Each axis reads back in [0, 360), as Unity's does.</summary>
        public Vector3 localEulerAngles {
            get => euler;
            set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        static float Wrap(float angle) => (angle % 360f + 360f) % 360f;

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent {
            get => parentTransform;
            set {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        /// <summary>Runs the routine at once up to its first yield; EngineLoop goes on with it later.</summary>
        public void StartCoroutine(IEnumerator routine) => EngineLoop.Resume(routine);
        public void StopCoroutine(IEnumerator routine) => EngineLoop.Stop(routine);
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { }
    public class Renderer : Component { public bool enabled = true; }
    public class MeshRenderer : Renderer { }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Rigidbody : Component {
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        public float mass = 1;
        public float angularDrag = 0.05f;
    }

    public class HingeJoint : Component { public Rigidbody connectedBody; }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class AudioSource : Component {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class Material : Object { }

    /// <summary>A blank placeholder with a name.</summary>
    public class Sprite : Object { }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf {
        public static float Sin(float f) => (float)Math.Sin(f);
    }

    /// <summary>Game time, moved only by EngineLoop.</summary>
    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// The stand-in's one addition: the engine's frame loop. Frame() runs one frame of 0.02 s of game
    /// time: Awake for each behaviour on an active object, then Start for each enabled one (again
    /// for those that an earlier Start turned on), then Update, then each coroutine whose wait is over.
    /// An exception thrown by a script is printed and the frame goes on, as Unity logs it.
    /// </summary>
    public static class EngineLoop {
        public const float FrameTime = 0.02f;

        /// <summary>The scene's objects, in the order they were made; destroyed ones leave it.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(IEnumerator routine, int frame)> waiting = new List<(IEnumerator, int)>();
        static int frame = -1;

        /// <summary>Empties the scene and sets game time back to 0, for a new scene.</summary>
        public static void Reset() {
            objects.Clear();
            waiting.Clear();
            frame = -1;
        }

        public static void Frame() {
            frame++;
            Time.time = frame * FrameTime;
            Time.deltaTime = FrameTime;
            for (bool more = true; more;) {
                more = false;
                foreach (var b in Live().Where(b => !b.awoken).ToList()) { b.awoken = true; Call(b, "Awake"); more = true; }
                foreach (var b in Live().Where(b => b.enabled && !b.started).ToList()) { b.started = true; Call(b, "Start"); more = true; }
            }
            foreach (var b in Live().Where(b => b.enabled)) Call(b, "Update");
            foreach (var w in waiting.Where(w => w.frame <= frame).ToList()) {
                waiting.Remove(w);
                Guard(() => Resume(w.routine));
            }
        }

        // Checked as each behaviour's turn comes, since an earlier script may turn objects on or off.
        static IEnumerable<MonoBehaviour> Live() {
            return objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(b => b.gameObject.activeInHierarchy && objects.Contains(b.gameObject));
        }

        internal static void Resume(IEnumerator routine) {
            if (routine.MoveNext()) {
                var wait = routine.Current as WaitForSeconds;
                waiting.Add((routine, frame + (wait == null ? 1 : (int)Math.Round(wait.seconds / FrameTime))));
            }
        }

        internal static void Stop(IEnumerator routine) => waiting.RemoveAll(w => w.routine == routine);

        internal static void Call(MonoBehaviour behaviour, string methodName, params object[] args) {
            var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) Guard(() => method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args));
        }

        static void Guard(Action action) {
            try {
                action();
            } catch (Exception e) {
                e = e is TargetInvocationException t ? t.InnerException : e;
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }
}
