// Stand-in for the Unity engine, which these machines lack: the members that src/ calls, and the few
// that example/ needs to play Unity's part (create objects, run a frame, press a key, load a scene).
// No rendering; the only physics is the box contact check that OnCollisionEnter2D needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Copies a prefab with its components and their field values into the scene.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.components.Clear();
            foreach (var component in original.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform = copy.GetComponent<Transform>();
            // The rotation argument is ignored here, whereas Unity gives the copy that rotation.
            copy.transform.position = position;
            return copy;
        }

        public static void Destroy(GameObject obj) => obj.destroyed = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf = true;
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A new object goes into the current scene; with inScene false it is a prefab.</summary>
        public GameObject(string name, bool inScene = true)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene) Engine.objects.Add(this);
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
        /// Here any tag with no active match gives null, whereas Unity throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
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
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield; the engine resumes it.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });

        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Send(methodName);
        }

        internal void Send(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    /// <summary>The host's loop: the scene's objects, their frames and the scene builders by name.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene;
        internal static string nextScene;
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();
        static int frame;
        static double time;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double due;
        }

        /// <summary>Clears the scene and builds the named one.</summary>
        public static void Load(string name)
        {
            objects.Clear();
            routines.Clear();
            contacts.Clear();
            nextScene = null;
            scene = name;
            scenes[name]();
            Console.WriteLine("[scene] " + name);
        }

        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            if (Time.timeScale > 0) Touch();
            var live = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in live.Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (var b in live)
                if (b.gameObject.activeSelf) b.Send("Update");
            // WaitForSeconds counts scaled time; a routine never resumes in the frame it yielded.
            foreach (var r in routines.ToList())
                if (r.frame < frame && r.due <= time + 1e-4 && !r.owner.gameObject.destroyed)
                {
                    routines.Remove(r);
                    Resume(r);
                }
            objects.RemoveAll(o => o.destroyed);
            // Here a routine stops only when its owner is destroyed, whereas Unity also stops an
            // object's coroutines when the object is deactivated.
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
            Input.key = null;
            if (nextScene != null) Load(nextScene);
        }

        internal static void Resume(Routine r)
        {
            if (!r.body.MoveNext()) return;
            r.frame = frame;
            r.due = time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
            routines.Add(r);
        }

        /// <summary>Physics steps with scaled time: sends OnCollisionEnter2D to a Rigidbody2D's object when its box starts to overlap another.</summary>
        static void Touch()
        {
            var now = new HashSet<(GameObject, GameObject)>();
            var live = objects.Where(o => o.activeSelf).ToList();
            foreach (var a in live.Where(o => o.GetComponent<Rigidbody2D>() != null))
                foreach (var b in live)
                    if (a != b && Overlap(a.transform, b.transform) && now.Add((a, b)) && !contacts.Contains((a, b)))
                        foreach (var script in a.components.OfType<MonoBehaviour>())
                            script.Send("OnCollisionEnter2D", new Collision2D { gameObject = b });
            contacts = now;
        }

        static bool Overlap(Transform a, Transform b) =>
            Math.Abs(a.position.x - b.position.x) * 2 < a.localScale.x + b.localScale.x &&
            Math.Abs(a.position.y - b.position.y) * 2 < a.localScale.y + b.localScale.y;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>A fixed frame of 1/60 s, scaled.</summary>
        public static float deltaTime => timeScale / 60f;
    }

    public static class Input
    {
        /// <summary>The key the host presses for the current frame.</summary>
        public static string key;
        public static bool GetKeyDown(string name) => key == name;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
        /// <summary>
        /// The maximum is never returned here, whereas Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
            if (distance <= maxDistanceDelta) return target;
            float f = maxDistanceDelta / distance;
            return new Vector3(current.x + dx * f, current.y + dy * f, current.z + dz * f);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Rigidbody2D : Component { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public enum SpriteDrawMode { Simple, Sliced }

    public class SpriteRenderer : Component
    {
        public SpriteDrawMode drawMode;
        public Vector2 size;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The named scene replaces this one at the frame's end.</summary>
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
    }
}
