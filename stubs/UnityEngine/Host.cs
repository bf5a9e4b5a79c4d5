// Stand-in API, not Unity's: the part of the Unity player that loads a scene and runs its frames, for
// stubs/Player and the tests. It delivers the life cycle as Unity does: Awake once when an object is
// first active, OnEnable / OnDisable as "enabled and active in the hierarchy" changes, Start before the
// first Update, then Update, coroutines and the end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        #region Variables
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool loading;
        private static int frame;

        /// <summary>
        /// True once a quit went through: the player ends.
        /// </summary>
        public static bool HasQuit { get; private set; }

        /// <summary>
        /// The object that the last Select() or click selected, as an EventSystem keeps it.
        /// </summary>
        public static GameObject Selected { get; internal set; }

        /// <summary>
        /// Unity's SynchronizationContext of the main thread, which the Player sets there: work posted
        /// to it from any thread runs in the next frame.
        /// </summary>
        public static readonly SynchronizationContext MainThreadContext = new FrameContext();
        #endregion

        #region Player
        /// <summary>
        /// Starts a player as a new process would: the previous scene is gone, the statics of the
        /// engine are reset and the data folder holds StreamingAssets, persistentDataPath and PlayerPrefs.
        /// </summary>
        public static void Start(string dataFolder, string companyName, string productName)
        {
            foreach (GameObject g in SceneObjects().ToList())
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            roots.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            frame = 0;
            HasQuit = false;
            Selected = null;
            Application.Reset(dataFolder, companyName, productName);
            PlayerPrefs.Load();
            Screen.SetResolution(1920, 1080, false);
            Time.Reset();
            Input.EndFrame();
        }

        /// <summary>
        /// Builds a scene: the objects that build creates get no message until all are made, then the
        /// active ones get Awake and OnEnable in hierarchy order.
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
                Refresh(root);
            }
        }

        /// <summary>
        /// Turns an object made while loading into a prefab: not in the scene, only a source for Instantiate.
        /// </summary>
        public static void MakePrefab(GameObject prefab)
        {
            prefab.isAsset = true;
            roots.Remove(prefab);
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToArray().SelectMany(Tree);
        }

        public static IEnumerable<GameObject> Tree(GameObject top)
        {
            yield return top;
            foreach (Transform child in top.transform.children.ToArray())
            {
                foreach (GameObject g in Tree(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        /// <summary>
        /// One frame of deltaTime seconds: Start, Update, coroutines, then the destroys of the frame.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            Time.Advance(deltaTime);
            List<MonoBehaviour> behaviours = SceneObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => b.live && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.live && b.started))
            {
                Send(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.finished && IsReady(c))
                {
                    Step(c);
                }
            }
            ((FrameContext)MainThreadContext).RunPosted();
            Input.EndFrame();
            DestroyPending();
        }

        /// <summary>
        /// Holds these keys down for the next frame.
        /// </summary>
        public static void HoldKeys(params KeyCode[] keys)
        {
            Input.Hold(keys);
        }

        /// <summary>
        /// A mouse click: only an active, enabled and interactable button takes it.
        /// </summary>
        public static bool Click(Button button)
        {
            if (!button.isActiveAndEnabled || !button.interactable)
            {
                return false;
            }
            Selected = button.gameObject;
            Run(() => button.onClick.Invoke());
            return true;
        }

        /// <summary>
        /// The pointer enters or leaves an object, which takes it where it is active and a graphic of it
        /// is a raycast target.
        /// </summary>
        public static bool Point(GameObject target, bool enter)
        {
            EventTrigger trigger = target.GetComponent<EventTrigger>();
            bool hit = target.activeInHierarchy && target.components.OfType<Graphic>().Any(g => g.enabled && g.raycastTarget);
            if (trigger == null || !hit)
            {
                return false;
            }
            Run(() => (enter ? trigger.pointerEnter : trigger.pointerExit).Invoke());
            return true;
        }

        /// <summary>
        /// The window's close button.
        /// </summary>
        public static void Close()
        {
            Quit();
        }
        #endregion

        #region Engine
        internal static void AddRoot(GameObject g)
        {
            if (!roots.Contains(g))
            {
                roots.Add(g);
            }
        }

        internal static void RemoveRoot(GameObject g)
        {
            roots.Remove(g);
        }

        /// <summary>
        /// Brings the messages of an object and its children up to date with their state.
        /// </summary>
        internal static void Refresh(GameObject top)
        {
            if (loading || top.destroyed)
            {
                return;
            }
            foreach (GameObject g in Tree(top).ToList())
            {
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    Sync(b);
                }
            }
        }

        private static void Sync(MonoBehaviour b)
        {
            if (b.destroyed)
            {
                return;
            }
            if (b.gameObject.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool live = b.awoken && b.isActiveAndEnabled && !b.destroyed;
            if (live != b.live)
            {
                b.live = live;
                Send(b, live ? "OnEnable" : "OnDisable");
            }
            if (!b.gameObject.activeInHierarchy)
            {
                StopCoroutines(c => c.owner == b);
            }
        }

        private static void Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method != null)
            {
                Run(() => method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null));
            }
        }

        /// <summary>
        /// Runs an input event as Unity's event system does: an exception is logged and the frame goes on.
        /// </summary>
        public static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(which).ToList())
            {
                c.finished = true;
                coroutines.Remove(c);
            }
        }

        private static bool IsReady(Coroutine c)
        {
            if (c.stepFrame >= frame)
            {
                return false;
            }
            if (c.waitFor is WaitForSeconds)
            {
                return Time.time >= c.resumeTime;
            }
            return !(c.waitFor is AsyncOperation operation) || operation.isDone;
        }

        private static void Step(Coroutine c)
        {
            c.stepFrame = frame;
            try
            {
                if (!c.routine.MoveNext())
                {
                    StopCoroutines(x => x == c);
                    return;
                }
                c.waitFor = c.routine.Current;
                if (c.waitFor is WaitForSeconds wait)
                {
                    c.resumeTime = Time.time + wait.seconds;
                }
            }
            catch (Exception e)
            {
                StopCoroutines(x => x == c);
                Debug.LogException(e);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void DestroyPending()
        {
            Object[] doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object obj in doomed.Where(o => o != null))
            {
                GameObject top = obj as GameObject ?? ((Component)obj).gameObject;
                List<Component> components = obj is GameObject ? Tree(top).SelectMany(g => g.components).ToList() : new List<Component> { (Component)obj };
                foreach (MonoBehaviour b in components.OfType<MonoBehaviour>())
                {
                    if (b.live)
                    {
                        b.live = false;
                        Send(b, "OnDisable");
                    }
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                    StopCoroutines(c => c.owner == b);
                }
                components.ForEach(c => c.destroyed = true);
                if (obj is GameObject)
                {
                    Tree(top).ToList().ForEach(g => g.destroyed = true);
                    top.transform.Detach();
                }
                else
                {
                    top.components.Remove((Component)obj);
                }
            }
        }

        /// <summary>
        /// Copies the hierarchy; references into it point at the copies, references outside stay.
        /// </summary>
        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(original, parent, copies);
                copy.name = original.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component))
                {
                    Serializer.CopyFields((Component)pair.Key, (Component)pair.Value, copies);
                }
            }
            finally
            {
                loading = wasLoading;
            }
            Refresh(copy);
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent);
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                clone.owner = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                CloneTree(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        /// <summary>
        /// Application.Quit and the close request: every wantsToQuit handler first, and one false
        /// cancels the quit; then OnApplicationQuit to the active behaviours.
        /// </summary>
        internal static void Quit()
        {
            if (!Application.AllowQuit())
            {
                return;
            }
            foreach (MonoBehaviour b in SceneObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.live).ToList())
            {
                Send(b, "OnApplicationQuit");
            }
            HasQuit = true;
        }
        #endregion

        private sealed class FrameContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                posted.Enqueue(() => callback(state));
            }

            internal void RunPosted()
            {
                while (posted.TryDequeue(out Action work))
                {
                    Run(work);
                }
            }
        }
    }
}
