// Stands in for the Unity engine, which these machines lack: a plain scene of objects and components
// whose frames the host runs with Engine.RunFrame. It draws nothing and plays no sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>Copies the object with its components and their field values; the copy is active.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            // Only the object's own components are copied, and the copy is always active, unlike
            // Unity, which also copies the children and keeps the original's active state.
            foreach (Component source in original.Components.Skip(1))
            {
                Component target = copy.AddComponent(source.GetType());
                for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(Engine.Members | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(target, field.GetValue(source));
                    }
                }
            }
            return copy;
        }

        /// <summary>The object leaves the scene at the end of the frame.</summary>
        public static void Destroy(GameObject gameObject) => Engine.Destroyed.Add(gameObject);

        public static T[] FindObjectsOfType<T>() => Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _active = true;

        /// <summary>Joins the scene with a Transform.</summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        /// <summary>
        /// Any string can be set as a tag here, unlike Unity, which throws for a tag not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)Components[0];
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => _active = value;

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    }

    public class Component : Object
    {
        internal bool Awoken;
        internal bool Started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Transform parent { get; private set; }

        /// <summary>
        /// Positions stay in world space and a child does not move with its parent, unlike Unity,
        /// where a child's transform follows its parent.
        /// </summary>
        public void SetParent(Transform parent) => this.parent = parent;
    }

    /// <summary>
    /// The host's side, which the Unity engine keeps to itself: the scene and its frame loop.
    /// </summary>
    public static class Engine
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<GameObject> Destroyed = new List<GameObject>();
        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Empties the scene and restarts the clock.</summary>
        public static void NewScene()
        {
            Objects.Clear();
            Destroyed.Clear();
            _touching.Clear();
            Time.time = Time.realtimeSinceStartup = 0;
        }

        /// <summary>Runs one frame in the engine's order; only active objects get messages.</summary>
        public static void RunFrame()
        {
            Send("Awake", b => !b.Awoken && (b.Awoken = true));
            Send("Start", b => !b.Started && (b.Started = true));
            Send("FixedUpdate", b => b.Started);
            StepPhysics();
            Send("Update", b => b.Started);
            Send("LateUpdate", b => b.Started);
            Objects.RemoveAll(Destroyed.Contains);
            Destroyed.Clear();
            Input.Release();
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.deltaTime;
        }

        private static void Send(string message, Func<MonoBehaviour, bool> due)
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.gameObject.activeInHierarchy && due(behaviour))
                {
                    Call(behaviour, message);
                }
            }
        }

        private static void Call(Component component, string message, params object[] args)
        {
            component.GetType().GetMethod(message, Members)?.Invoke(component, args);
        }

        private static void StepPhysics()
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                ConstantForce2D force = body.GetComponent<ConstantForce2D>();
                if (force != null)
                {
                    body.velocity = (Vector3)body.velocity + body.transform.rotation * force.relativeForce * Time.deltaTime;
                }
                // No gravity acts here, unlike Unity, where a Rigidbody2D falls with a gravity
                // scale of 1 by default.
                body.transform.position += (Vector3)body.velocity * Time.deltaTime;
            }

            CircleCollider2D[] colliders = Object.FindObjectsOfType<CircleCollider2D>();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    // Any two overlapping circle colliders get OnTriggerEnter2D once, when they
                    // first overlap, unlike Unity, which also needs a Rigidbody2D on one of them
                    // and a collider marked as a trigger.
                    if ((a.transform.position - b.transform.position).magnitude < a.radius + b.radius
                        && touching.Add((a, b)) && !_touching.Contains((a, b)))
                    {
                        a.gameObject.Components.OfType<MonoBehaviour>().ToList().ForEach(m => Call(m, "OnTriggerEnter2D", b));
                        b.gameObject.Components.OfType<MonoBehaviour>().ToList().ForEach(m => Call(m, "OnTriggerEnter2D", a));
                    }
                }
            }
            _touching = touching;
        }
    }

    public static class Time
    {
        /// <summary>A fixed step: 50 frames a second.</summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Input
    {
        private static bool _buttonDown;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>The host presses the left button at a screen point, in pixels, for the next frame.</summary>
        public static void Click(Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            _buttonDown = true;
        }

        internal static void Release() => _buttonDown = false;

        public static bool GetMouseButtonDown(int button) => button == 0 && _buttonDown;
    }

    public static class Application
    {
        /// <summary>Where the game keeps its files; tests may point it elsewhere.</summary>
        public static string persistentDataPath { get; set; } = Directory.CreateDirectory(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ShootyBird")).FullName;

        public static event Action quitting;

        /// <summary>
        /// Only the quitting event is raised and the process goes on, unlike a Unity player, which
        /// also shuts down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine(message);
    }

    public class SerializeField : Attribute { }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, unlike Unity, where AddComponent also adds the required component.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    /// <summary>An orthographic camera over a screen of pixelWidth by pixelHeight.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public float orthographicSize { get; } = 5;
        public int pixelWidth { get; } = 800;
        public int pixelHeight { get; } = 450;
        private Vector3 ViewSize => new Vector3(2 * orthographicSize * pixelWidth / pixelHeight, 2 * orthographicSize, 1);

        public Vector3 ViewportToWorldPoint(Vector3 point) => transform.position + new Vector3((point.x - 0.5f) * ViewSize.x, (point.y - 0.5f) * ViewSize.y, point.z);

        public Vector3 ScreenToWorldPoint(Vector3 point) => ViewportToWorldPoint(new Vector3(point.x / pixelWidth, point.y / pixelHeight, point.z));

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 offset = point - transform.position;
            return new Vector3((offset.x / ViewSize.x + 0.5f) * pixelWidth, (offset.y / ViewSize.y + 0.5f) * pixelHeight, offset.z);
        }
    }

    public class Material
    {
        public Color color { get; set; }
    }

    public class Renderer : Component
    {
        public Material material { get; set; } = new Material();
    }

    public class SpriteRenderer : Renderer { }

    /// <summary>Plays no sound.</summary>
    public class AudioSource : Behaviour
    {
        public float pitch { get; set; }

        public void Play() { }
    }

    /// <summary>Draws no particles.</summary>
    public class ParticleSystem : Component
    {
        public void Clear() { }
        public void Play() { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    /// <summary>Pushes its Rigidbody2D by relativeForce, turned by the object's rotation, at unit mass.</summary>
    public class ConstantForce2D : Behaviour
    {
        public Vector2 relativeForce { get; set; }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }
}
