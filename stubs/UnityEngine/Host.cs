// Stand-in for Unity's player loop and coroutine scheduler. The host (the example, the tests)
// loads a scene, runs frames and feeds input through Host. Unity itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal long order;
        internal double waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public static class Host
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool loading;
        private static double fixedTime;
        private static long yieldCount;

        /// <summary>
        /// Length of one frame, in seconds.
        /// </summary>
        public const float frameLength = 0.02f;

        /// <summary>
        /// Every Debug.Log line, and where each is also written as it comes.
        /// </summary>
        public static readonly List<string> log = new List<string>();
        public static Action<string> print;

        public static bool quitRequested { get; internal set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// Clears the scene, time, input and saved preferences, as a fresh start of the player.
        /// </summary>
        public static void Reset(string persistentDataPath, string streamingAssetsPath)
        {
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            log.Clear();
            quitRequested = false;
            frameCount = 0;
            fixedTime = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.Clear();
            Random.generator = new System.Random(0);
            System.IO.Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Application.streamingAssetsPath = streamingAssetsPath;
            PlayerPrefs.Load();
            AndroidJavaObject.Reset();
        }

        /// <summary>
        /// Builds a scene as a scene load does: the objects made in build get Awake and OnEnable
        /// only when it returns, so their fields are set before.
        /// </summary>
        public static void LoadScene(Action build)
        {
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (root.activeInHierarchy)
                {
                    Activate(root);
                }
            }
        }

        /// <summary>
        /// Takes an object out of the scene: a prefab that Instantiate copies and nothing runs.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            roots.Remove(gameObject);
            gameObject.inScene = false;
            return gameObject;
        }

        /// <summary>
        /// The key is down during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Input.keys.Add(key);
        }

        /// <summary>
        /// A touch (the left mouse button) at a screen position during the next frame.
        /// </summary>
        public static void Touch(float x, float y)
        {
            Input.mouseDown = true;
            Input.mousePosition = new Vector3(x, y, 0);
        }

        /// <summary>
        /// Runs frames for a span of time (unscaled, so a paused game still runs its frames).
        /// </summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - frameLength / 2 && !quitRequested; t += frameLength)
            {
                Frame();
            }
        }

        /// <summary>
        /// One frame: Start, FixedUpdate steps, Update, coroutines, end of frame, then the
        /// objects destroyed during the frame go.
        /// </summary>
        public static void Frame(float length = frameLength)
        {
            frameCount++;
            // Time advances by the given length, not by measured time as in Unity, so the same
            // input always gives the same times.
            Time.deltaTime = length * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    if (behaviour.Send("Start") is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }

            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                SendAll("FixedUpdate");
            }
            // Only FixedUpdate and Update are sent; Unity also calls LateUpdate after Update,
            // which this loop never does.
            SendAll("Update");

            Resume(false);
            Resume(true);

            // Destroyed objects go only after the end-of-frame coroutines have run; in Unity they
            // go before rendering, which comes before the end of frame.
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            Input.Clear();
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send(message);
                }
            }
        }

        private static void Resume(bool endOfFrame)
        {
            // in the order they yielded; one that yields again meanwhile waits for the next pass
            var pending = new List<(Coroutine, long)>();
            foreach (Coroutine coroutine in coroutines)
            {
                pending.Add((coroutine, coroutine.order));
            }
            pending.Sort((a, b) => a.Item2.CompareTo(b.Item2));
            foreach ((Coroutine coroutine, long order) in pending)
            {
                if (coroutine.done || coroutine.order != order)
                {
                    continue;
                }
                object wait = coroutine.wait;
                bool ready;
                if (wait is WaitForEndOfFrame)
                {
                    ready = endOfFrame;
                }
                else if (wait is WaitForSeconds)
                {
                    ready = Time.time >= coroutine.waitUntil;
                }
                else if (wait is Coroutine inner)
                {
                    ready = inner.done;
                }
                else
                {
                    // Any other yielded value resumes on the next frame; Unity instead runs a
                    // yielded IEnumerator as a nested coroutine and resumes the caller only when
                    // it ends.
                    ready = coroutine.waitFrame < frameCount;
                }
                if (ready)
                {
                    Step(coroutine);
                }
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield. An exception is logged and ends that coroutine
        /// only; one that ends resumes the coroutines waiting on it.
        /// </summary>
        internal static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                // The exception becomes an ordinary Debug.Log line here; Unity reports it as an
                // error in its log.
                Debug.Log("Exception in a coroutine of " + coroutine.owner.GetType().Name + ": " + e);
                more = false;
            }
            if (coroutine.done)
            {
                return;
            }
            if (!more)
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
                foreach (Coroutine waiter in coroutines.ToArray())
                {
                    if (!waiter.done && ReferenceEquals(waiter.wait, coroutine))
                    {
                        Step(waiter);
                    }
                }
                return;
            }
            coroutine.order = ++yieldCount;
            coroutine.wait = coroutine.routine.Current;
            coroutine.waitFrame = frameCount;
            if (coroutine.wait is WaitForSeconds seconds)
            {
                coroutine.waitUntil = Time.time + seconds.seconds;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == owner)
                {
                    coroutine.done = true;
                    coroutines.Remove(coroutine);
                }
            }
        }

        internal static void HierarchyChanged(GameObject gameObject, bool wasActive)
        {
            if (loading)
            {
                return;
            }
            bool active = gameObject.activeInHierarchy;
            if (active && !wasActive)
            {
                Activate(gameObject);
            }
            else if (!active && wasActive)
            {
                Deactivate(gameObject);
            }
        }

        private static void Activate(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed && gameObject.activeInHierarchy)
                {
                    behaviour.Wake();
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        /// <summary>
        /// OnDisable, and the object's coroutines stop.
        /// </summary>
        private static void Deactivate(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.awake)
                {
                    if (behaviour.enabled)
                    {
                        behaviour.Send("OnDisable");
                    }
                    StopCoroutines(behaviour);
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                if (gameObject.activeInHierarchy)
                {
                    Deactivate(gameObject);
                }
                DestroyTree(gameObject);
                if (gameObject.transform.parent != null)
                {
                    gameObject.transform.parent.children.Remove(gameObject.transform);
                }
                roots.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour && behaviour.awake && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send("OnDisable");
                }
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        private static void DestroyTree(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                DestroyComponent(component);
            }
            gameObject.destroyed = true;
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                StopCoroutines(behaviour);
                behaviours.Remove(behaviour);
                if (behaviour.awake)
                {
                    behaviour.Send("OnDestroy");
                }
            }
            component.destroyed = true;
        }
    }
}
