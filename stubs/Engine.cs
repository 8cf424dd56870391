// Stand-in for the Unity engine, not the engine itself: the frame loop, coroutines, time, keys,
// stored records, quitting and scene loading. A host program registers the scenes' builders, loads
// one, presses keys and runs frames through Engine, Input and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every object of the loaded scene, in the order they were made.
        /// </summary>
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        /// <summary>
        /// What is left of a wait below this counts as over, so float steps don't add a frame.
        /// </summary>
        internal const float Epsilon = 1e-4f;

        class Routine
        {
            public IEnumerator steps;
            public float wait;
        }

        /// <summary>
        /// One fixed step of 0.02 s scaled by Time.timeScale: FixedUpdate, physics, Update, then
        /// coroutines and tweens. At timeScale 0 only Update runs.
        /// </summary>
        public static void Frame()
        {
            var dt = Time.deltaTime = 0.02f * Time.timeScale;
            if (dt > 0)
            {
                Run("FixedUpdate");
                Physics2D.Simulate(dt);
            }
            Run("Update");
            if (dt > 0)
            {
                foreach (var r in routines.ToList())
                    if ((r.wait -= dt) <= Epsilon && !Resume(r))
                        routines.Remove(r);
                DG.Tweening.Tweener.Advance(dt);
            }
            Time.timeSinceLevelLoad += dt;
            Input.EndFrame();
        }

        internal static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

        internal static void Awake(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (var b in behaviours.ToList())
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
        }

        static void Run(string message)
        {
            foreach (var b in Active<MonoBehaviour>())
                if (b.gameObject.activeInHierarchy)
                {
                    if (!b.started)
                    {
                        b.started = true;
                        b.Send("Start");
                    }
                    b.Send(message);
                }
        }

        internal static void Send(GameObject target, string message, object arg)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList())
                b.Send(message, arg);
        }

        internal static void StartCoroutine(IEnumerator steps)
        {
            var r = new Routine { steps = steps };
            if (Resume(r))
                routines.Add(r);
        }

        static bool Resume(Routine r)
        {
            try
            {
                if (!r.steps.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            r.wait = (r.steps.Current as WaitForSeconds)?.seconds ?? 0;
            return true;
        }

        /// <summary>
        /// Destroys the whole scene, OnDisable first, and ends its coroutines, tweens and contacts.
        /// </summary>
        internal static void Unload()
        {
            foreach (var b in Active<MonoBehaviour>())
                b.Send("OnDisable");
            foreach (var o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            routines.Clear();
            DG.Tweening.Tweener.running.Clear();
            Physics2D.Forget();
            Time.timeSinceLevelLoad = 0;
        }
    }

    /// <summary>
    /// Scaled time: one WaitForSeconds may be yielded by many coroutines at once.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
        public static float timeSinceLevelLoad;
    }

    public enum KeyCode
    {
        Escape
    }

    /// <summary>
    /// A key pressed or released by the host counts only in the next frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
        public static void Press(KeyCode key) => pressed.Add(key);
        public static void Release(KeyCode key) => released.Add(key);

        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
        }
    }

    /// <summary>
    /// Kept in memory for as long as the program runs; scene loads don't touch it.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void DeleteAll() => ints.Clear();
    }

    /// <summary>
    /// Quit only records that quitting was asked; the host ends.
    /// </summary>
    public static class Application
    {
        public static bool quitAsked;
        public static void Quit() => quitAsked = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The build list: the host registers a builder for each scene, since scene files are not
        /// written.
        /// </summary>
        public static Action[] scenes;

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Unload();
            scenes[sceneBuildIndex]();
            Engine.Awake(Engine.Active<MonoBehaviour>());
        }
    }
}
