// Stand-in for the Unity engine (not Unity's code): the frame loop, coroutines, scenes, time and input,
// with the host's part (Host's public members) beside the engine's names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        private sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
            public int frame;
            public bool done;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Scene scene;
        internal static double time;
        private static int frameCount;
        private static bool inFrame, loading;
        private static string sceneToLoad;

        /// <summary>
        /// Registers the builder of a scene under its name; LoadScene runs it.
        /// </summary>
        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// Presses a key: GetKeyDown sees it in the next frame.
        /// </summary>
        public static void Press(KeyCode key) => Input.pressed.Add(key);

        /// <summary>
        /// Runs one frame: Starts, Updates, coroutines, then the destroys and the scene load that are due.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            frameCount++;
            Input.down.UnionWith(Input.pressed);
            Input.pressed.Clear();
            inFrame = true;
            foreach (var mb in Behaviours(objects))
            {
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
            }
            foreach (var mb in Behaviours(objects))
            {
                if (mb.live && mb.started) mb.Send("Update");
            }
            foreach (var r in routines.ToArray())
            {
                if (!r.done && r.frame < frameCount && time >= r.until) Step(r);
            }
            routines.RemoveAll(r => r.done);
            inFrame = false;
            Flush();
            Input.down.Clear();
        }

        /// <summary>
        /// Removes every object at once, those kept across loads too, so that a new game starts clean.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(go => go.transform.parent == null).ToArray()) Remove(go);
            doomed.Clear();
            routines.Clear();
            Input.pressed.Clear();
            sceneToLoad = null;
            time = 0;
        }

        internal static IEnumerable<T> Live<T>() => objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>());

        private static MonoBehaviour[] Behaviours(IEnumerable<GameObject> gameObjects) => gameObjects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();

        /// <summary>
        /// Awake and OnEnable for the scripts of the active part of a hierarchy that have not had them.
        /// </summary>
        internal static void Wake(GameObject root)
        {
            if (loading) return;
            foreach (var mb in Behaviours(root.Tree()))
            {
                if (!mb.gameObject.activeInHierarchy) continue;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    mb.Send("Awake");
                }
                if (mb.enabled && !mb.live && mb.gameObject.activeInHierarchy)
                {
                    mb.live = true;
                    mb.Send("OnEnable");
                }
            }
        }

        /// <summary>
        /// OnDisable for the scripts of a hierarchy that goes inactive, and the end of their coroutines.
        /// </summary>
        internal static void Sleep(GameObject root)
        {
            foreach (var mb in Behaviours(root.Tree())) Sleep(mb);
        }

        private static void Sleep(MonoBehaviour mb)
        {
            StopCoroutines(mb, null);
            if (!mb.live) return;
            mb.live = false;
            mb.Send("OnDisable");
        }

        private static void Remove(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Sleep(go);
                foreach (var g in go.Tree().ToArray())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
                go.transform.SetParent(null, false);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Sleep(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        private static void Flush()
        {
            while (doomed.Count > 0)
            {
                var obj = doomed[0];
                doomed.RemoveAt(0);
                Remove(obj);
            }
            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                Load(name);
            }
        }

        internal static void LoadScene(string name)
        {
            sceneToLoad = name;
            if (!inFrame) Flush();
        }

        /// <summary>
        /// Replaces the scene: its objects go but for those kept, the new one is built and woken, then sceneLoaded is raised.
        /// </summary>
        private static void Load(string name)
        {
            foreach (var go in objects.Where(go => go.transform.parent == null && !go.kept).ToArray()) Remove(go);
            scene = new Scene { name = name };
            loading = true;
            scenes[name]();
            loading = false;
            foreach (var go in objects.Where(go => go.transform.parent == null).ToArray()) Wake(go);
            SceneManager.Loaded(scene);
            Flush();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator body)
        {
            foreach (var r in routines)
            {
                if (ReferenceEquals(r.owner, owner) && (body == null || r.body == body)) r.done = true;
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much game time.
        /// </summary>
        private static void Step(Routine r)
        {
            r.frame = frameCount;
            try
            {
                if (!r.body.MoveNext()) r.done = true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                r.done = true;
            }
            r.until = r.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time => (float)Host.time;
    }

    public enum KeyCode
    {
        Space,
        A,
        O,
        P,
        Q,
        W
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Host.scene;

        /// <summary>
        /// Loads at the end of the frame, or at once when no frame is running.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);

        internal static void Loaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
