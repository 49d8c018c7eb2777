// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): only the members that
// src/ and the start call, plus the engine's own part: the frame step, Invoke timing, scene loading
// and trigger delivery. Sounds, logs and quitting print a line; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Copies only name, tag, position, rotation and children, no components, unlike Unity,
            // which clones every component.
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var child in original.transform.children)
                Instantiate(child.gameObject, child.position, child.rotation).transform.parent = copy.transform;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            var gameObject = obj as GameObject;
            // Removes at once and ignores a component, unlike Unity, which destroys at the end of
            // the frame and can remove a single component.
            if (!Engine.objects.Remove(gameObject)) return;
            foreach (var child in gameObject.transform.children) Destroy(child.gameObject);
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>()) Engine.Call(behaviour, "OnDestroy");
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == this);
    }

    public class ScriptableObject : Object { }
    public class Texture2D : Object { }
    public class Collider : Component { }
    public class AudioClip : Object { }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        internal readonly List<Transform> children = new();
        /// <summary>
        /// Setting only adds to the new parent's children, never leaving the old one, and there is
        /// no getter, unlike Unity's parent.
        /// </summary>
        public Transform parent { set { value.children.Add(this); } }
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Adds to the stored angles without wrapping them into 0 to 360, as Unity's eulerAngles
        /// does.
        /// </summary>
        public void Rotate(Vector3 eulers) => rotation.eulerAngles += eulers;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator *(Vector3 v, float f) => new(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    // A rotation kept as its Euler angles.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new() { eulerAngles = new Vector3(x, y, z) };
    }

    public class AudioSource : Behaviour
    {
        public float volume;
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
        public void Stop() => Console.WriteLine("sound stopped");
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class SerializeField : Attribute { }

    public static class Time { public static float deltaTime, time; }
    public static class Mathf { public static float Repeat(float t, float length) => t - MathF.Floor(t / length) * length; }
    public static class Debug { public static void Log(object message) => Console.WriteLine("log: " + message); }

    public static class Application
    {
        public static bool hasQuit;
        public static void Quit() { Console.WriteLine("quit"); hasQuit = true; }
    }

    public enum KeyCode { None, Space, Escape }

    public static class Input
    {
        public static KeyCode held;  // the key the host holds down this frame
        public static bool GetKey(KeyCode key) => held == key;
        /// <summary>
        /// True every frame the key is held, unlike Unity, where it is true only on the frame the
        /// key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => held == key;
    }

    // The engine's loop: the host calls Step once a frame and Touch for a trigger contact.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new();

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Start();
            Run("Update", b => b.started);
            // due within the float rounding of the frame clock
            foreach (var i in invokes.Where(i => i.time <= Time.time + 0.001f).OrderBy(i => i.time).ToList())
                if (invokes.Remove(i) && objects.Contains(i.target.gameObject)) Call(i.target, i.method);
            if (SceneManager.next == null) return;
            foreach (var o in objects.ToList()) Object.Destroy(o);
            SceneManager.active = SceneManager.next;
            SceneManager.next = null;
            SceneManager.scenes[SceneManager.active]();
            Start();
        }

        public static void Touch(GameObject by, GameObject other)
        {
            var collider = other.GetComponent<Collider>() ?? other.AddComponent<Collider>();
            foreach (var behaviour in by.components.OfType<MonoBehaviour>()) Call(behaviour, "OnTriggerEnter", collider);
        }

        static void Start() => Run("Start", b => !b.started && (b.started = true));

        static void Run(string method, Func<MonoBehaviour, bool> which)
        {
            foreach (var b in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                if (objects.Contains(b.gameObject) && b.gameObject.activeSelf && b.enabled && which(b)) Call(b, method);
        }

        internal static void Call(MonoBehaviour target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> scenes = new();  // how the host builds each scene
        public static string active, next;
        public static void LoadScene(string sceneName) => next = sceneName;
    }
}
