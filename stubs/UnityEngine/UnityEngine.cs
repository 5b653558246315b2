// Stand-in for the Unity engine, which can't run here: only the members that the game's scripts,
// the start and the tests call, plus the engine's frame loop (Engine) and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3(0, 0, 0);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        // Unsigned degrees from 0 to 180.
        public static float Angle(Vector3 from, Vector3 to)
        {
            float d = from.magnitude * to.magnitude;
            return d < 1e-15f ? 0 : MathF.Acos(Math.Clamp(Dot(from, to) / d, -1, 1)) * 180 / MathF.PI;
        }

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        // The upper bound is exclusive.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() { quitting?.Invoke(); }
    }

    // Set by whoever plays the host: touching is true while the screen is held.
    public static class Input
    {
        public static bool touching;
        public static Vector3 mousePosition;
        public static bool GetMouseButton(int button) => button == 0 && touching;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public class Transform
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        // There is no parenting, so local and world positions are the same.
        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 forward { get; private set; } = new Vector3(0, 0, 1);
        Vector3 up = new Vector3(0, 1, 0);

        // Turns about the local y, then x, then z axes, in degrees.
        public void Rotate(float x, float y, float z)
        {
            turn(up, y);
            turn(Vector3.Cross(up, forward), x);
            turn(forward, z);
        }

        void turn(Vector3 axis, float degrees)
        {
            float a = degrees * MathF.PI / 180;
            Vector3 spin(Vector3 v) => v * MathF.Cos(a) + Vector3.Cross(axis, v) * MathF.Sin(a) + axis * (Vector3.Dot(axis, v) * (1 - MathF.Cos(a)));
            forward = spin(forward);
            up = spin(up);
        }

        public void LookAt(Transform target)
        {
            forward = (target.position - position).normalized;
            up = Vector3.Cross(forward, Vector3.Cross(new Vector3(0, 1, 0), forward).normalized);
        }
    }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform = new Transform();
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);

        // Calls the method of that name on every script of this object, as OnTriggerEnter is.
        public void SendMessage(string methodName, object value)
        {
            foreach (var script in components.OfType<MonoBehaviour>().ToList())
                script.call(methodName, value);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resume_at;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) { Console.WriteLine(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.resume(c);
            return c;
        }

        public void StopAllCoroutines() { Engine.coroutines.RemoveAll(c => c.owner == this); }

        // Start, Update and the trigger messages are private, and found by name as Unity does.
        internal void call(string method, params object[] args)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }
    }

    public class Collider : Component { }
    public class ParticleSystem : Component { }
    public class Material { }

    public class Renderer : Component
    {
        Material own;
        // The renderer's own instance, made on first read.
        public Material material => own ??= new Material();
    }

    public class Animation : Component
    {
        public readonly List<string> played = new List<string>();
        public void Play(string animation) { played.Add(animation); }
    }

    /// <summary>
    /// The engine's loop: step plays one frame of the given seconds over the objects of the scene.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static double now;

        public static void step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            now += Time.deltaTime;
            var scripts = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.enabled).ToList();
            // Every Start runs before any Update.
            foreach (var s in scripts.Where(s => !s.started))
            {
                s.started = true;
                s.call("Start");
            }
            foreach (var s in scripts.Where(s => s.enabled && s.gameObject.activeSelf))
                s.call("Update");
            // Waits pass in scaled time, so they halt while timeScale is 0.
            foreach (var c in coroutines.Where(c => now >= c.resume_at).ToList())
                if (coroutines.Contains(c)) resume(c);
        }

        // Runs the coroutine on to its next yield.
        internal static void resume(Coroutine c)
        {
            if (c.routine.MoveNext())
                c.resume_at = now + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0);
            else
                coroutines.Remove(c);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component { public float fillAmount = 1; }
    public class Text : Component { public string text = ""; }
    public class InputField : Component { public string text = ""; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Drops every object of the current scene, then builds the one registered under that name.
        public static void LoadScene(string sceneName)
        {
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.scenes[sceneName]();
        }
    }
}
