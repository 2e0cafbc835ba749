// Stand-in for Unity: the player loop (lifecycle messages, frames, destroys, invokes, placeholders), driven by the host.
//
// Host driver API (one thread drives it; the first call installs the loop's SynchronizationContext there):
//   HostLoop.RegisterScene(name, buildIndex, builder)  the builder creates the scene's objects (they belong to
//       that scene); after it returns, null serialized references get placeholders, then Awake/OnEnable run.
//   Placeholders: a null public/[SerializeField] field of an engine object type gets a blank object when a scene
//       is built or a component is added at runtime (two levels deep): an active GameObject, a component on a new
//       GameObject (inactive when it is one of the game's scripts, so it wakes only when the game activates it),
//       or a blank asset. Find* skips them; arrays and lists stay as the host set them.
//   HostLoop.CreatePrefab(name)   a GameObject that is an asset: never alive, not found by Find*, kept over scene
//       loads; objects parented under it become part of it. Object.Instantiate makes live copies.
//   HostLoop.LoadFirstScene()     loads build index 0 now (SceneManager.LoadScene(..) also works outside a frame).
//   HostLoop.Frame(deltaTime)     one frame: awaited continuations, WaitForFixedUpdate, Start of new components,
//       Update, HostLoop.Updating, InvokeRepeating timers, coroutines, LateUpdate, WaitForEndOfFrame, due
//       Destroys, then scene loads asked for during the frame. Time is simulated: nothing waits for real.
//   HostLoop.Run(seconds, step)   frames of `step` seconds until `seconds` have passed or the game quits.
//   HostLoop.RunUntil(condition, maxSeconds, step, realMillisPerFrame)  frames until condition() is true; with
//       realMillisPerFrame > 0 each frame also waits up to that long for real work (e.g. HTTP replies) to post back.
//   HostLoop.ApplicationPause(bool) / ApplicationFocus(bool)  send OnApplicationPause/OnApplicationFocus.
//   HostLoop.Quit() / IsQuitting  sends OnApplicationQuit, saves PlayerPrefs and ends Run.
//   HostLoop.Reset()              destroys everything and clears the engine's static state (registered scenes,
//       time, PlayerPrefs cache, log listeners, settings), so another game can start in the same process.
//   HostLoop.Updating / Resetting  events for other stand-ins (tweens, pools); they survive Reset.
//   HostLoop.Reachability, AdvertisingId, OpenedUrls  what Application reports / records.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class HostLoop
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const int PlaceholderDepth = 2;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> posts = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();
        private static readonly AutoResetEvent posted = new AutoResetEvent(false);
        private static readonly ConcurrentDictionary<string, MethodInfo> methods = new ConcurrentDictionary<string, MethodInfo>();
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> serialized = new ConcurrentDictionary<Type, FieldInfo[]>();
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> copied = new ConcurrentDictionary<Type, FieldInfo[]>();
        private static readonly LoopContext context = new LoopContext();
        private static SynchronizationContext previousContext;
        private static Thread loopThread;
        internal static int buildingScene = int.MinValue;
        internal static bool inFrame;

        public static event Action Updating;
        public static event Action Resetting;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string AdvertisingId;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool IsQuitting { get; private set; }

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public float next;
            public float repeat;
        }

        // Awaited continuations come back here and run in the next frame on the loop's thread.
        private sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                posts.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                posted.Set();
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == loopThread)
                {
                    d(state);
                    return;
                }
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    Post(s => { try { d(s); } finally { done.Set(); } }, state);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        internal static void EnsureContext()
        {
            if (SynchronizationContext.Current != context)
            {
                previousContext = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(context);
            }
            loopThread = Thread.CurrentThread;
        }

        internal static void Post(Action action)
        {
            context.Post(_ => action(), null);
        }

        public static void RegisterScene(string name, int buildIndex, Action builder)
        {
            EnsureContext();
            SceneManager.Register(name, buildIndex, builder);
        }

        public static void LoadFirstScene()
        {
            EnsureContext();
            SceneManager.LoadScene(0);
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isPrefab = true;
            go.born = false;
            return go;
        }

        public static void Frame(float deltaTime)
        {
            if (IsQuitting)
            {
                return;
            }
            EnsureContext();
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                int count = posts.Count;
                for (int i = 0; i < count && posts.TryDequeue(out KeyValuePair<SendOrPostCallback, object> p); i++)
                {
                    try
                    {
                        p.Key(p.Value);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                // Unlike Unity, no FixedUpdate message is ever sent. This pass only resumes
                // coroutines waiting on WaitForFixedUpdate, exactly once per frame.
                Coroutines.Resume(Coroutines.Phase.Fixed);
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && mb.awoken && mb.enableCalled && !mb.destroyed)
                    {
                        mb.started = true;
                        if (Send(mb, "Start") is IEnumerator routine && mb.go.liveActive)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
                SendToLive("Update");
                Updating?.Invoke();
                RunInvokes();
                Coroutines.Resume(Coroutines.Phase.Update);
                SendToLive("LateUpdate");
                Coroutines.Resume(Coroutines.Phase.EndOfFrame);
                foreach (KeyValuePair<Object, float> d in destroys.ToArray())
                {
                    if (d.Value <= Time.time)
                    {
                        destroys.Remove(d);
                        DestroyNow(d.Key);
                    }
                }
            }
            finally
            {
                inFrame = false;
            }
            SceneManager.RunPending();
        }

        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (float t = 0f; t < seconds - step * 0.001f && !IsQuitting; t += step)
            {
                Frame(step);
            }
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds, float step = 1f / 30f, int realMillisPerFrame = 0)
        {
            for (float t = 0f; t < maxSeconds && !IsQuitting; t += step)
            {
                if (condition())
                {
                    return true;
                }
                if (realMillisPerFrame > 0 && posts.IsEmpty)
                {
                    posted.WaitOne(realMillisPerFrame);
                }
                Frame(step);
            }
            return condition();
        }

        public static void ApplicationPause(bool paused)
        {
            SendToAwake("OnApplicationPause", paused);
        }

        public static void ApplicationFocus(bool focused)
        {
            SendToAwake("OnApplicationFocus", focused);
        }

        public static void Quit()
        {
            if (!IsQuitting)
            {
                SendToAwake("OnApplicationQuit", null);
                PlayerPrefs.Save();
                IsQuitting = true;
            }
        }

        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentT == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            destroys.Clear();
            invokes.Clear();
            Coroutines.Clear();
            while (posts.TryDequeue(out _))
            {
            }
            SceneManager.Clear();
            Time.Clear();
            PlayerPrefs.Clear();
            Application.Clear();
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AdvertisingId = null;
            OpenedUrls.Clear();
            IsQuitting = false;
            buildingScene = int.MinValue;
            if (SynchronizationContext.Current == context)
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }
        }

        // --- objects and their lifecycle ---

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.born = buildingScene == int.MinValue;
            go.sceneHandle = buildingScene != int.MinValue ? buildingScene : SceneManager.ActiveHandle;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.isPrefab && !go.destroyed && !go.isPlaceholder)
                {
                    yield return go;
                }
            }
        }

        internal static List<GameObject> ObjectsOf(int sceneHandle)
        {
            return objects.FindAll(go => go.sceneHandle == sceneHandle && !go.isPrefab && !go.destroyed);
        }

        // Children take the scene of their parent; under a prefab they become part of it.
        internal static void Adopt(GameObject child, GameObject parent)
        {
            child.sceneHandle = parent.sceneHandle;
            if (parent.isPrefab)
            {
                child.isPrefab = true;
                child.born = false;
            }
            foreach (Transform t in child.transform.children)
            {
                Adopt(t.go, child);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && !behaviours.Contains(mb))
            {
                behaviours.Add(mb);
            }
            if (!c.go.born || c.go.isPrefab)
            {
                return;
            }
            FillPlaceholders(c, 0, false);
            if (c.go.liveActive)
            {
                Wake(c);
            }
            else
            {
                RefreshActive(c.go);
            }
        }

        internal static void ClonePlaced(GameObject copy)
        {
            foreach (Component c in copy.GetComponentsInChildren<Component>(true))
            {
                if (c is MonoBehaviour mb)
                {
                    behaviours.Add(mb);
                }
            }
            RefreshActive(copy);
        }

        // After a scene's builder: placeholders for null references, then Awake/OnEnable of its active objects.
        internal static void SceneBuilt()
        {
            foreach (GameObject go in objects.FindAll(o => !o.born && !o.destroyed))
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !behaviours.Contains(mb))
                    {
                        behaviours.Add(mb);
                    }
                    FillPlaceholders(c, 0, go.isPrefab);
                }
            }
            buildingScene = int.MinValue;
            List<GameObject> all = objects.FindAll(go => !go.born && !go.isPrefab && !go.destroyed);
            foreach (GameObject go in all)
            {
                go.born = true;
            }
            foreach (GameObject go in all)
            {
                if (go.transform.parentT == null)
                {
                    RefreshActive(go);
                }
            }
        }

        internal static void RefreshActive(GameObject go)
        {
            if (!go.born || go.isPrefab || go.destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now != go.liveActive)
            {
                go.liveActive = now;
                foreach (Component c in go.components.ToArray())
                {
                    if (go.liveActive != now)
                    {
                        break;
                    }
                    if (now)
                    {
                        Wake(c);
                    }
                    else
                    {
                        Sleep(c);
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshActive(child.go);
            }
        }

        private static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.enableCalled && mb.go.liveActive && !mb.destroyed)
            {
                mb.enableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        private static void Sleep(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Send(mb, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && mb.go.liveActive && !mb.destroyed)
            {
                if (mb.enabledFlag)
                {
                    Wake(mb);
                }
                else if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Send(mb, "OnDisable");
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyTree(go);
                go.transform.SetParentRaw(null);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                Sleep(c);
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.go);
            }
            foreach (Component c in go.components.ToArray())
            {
                Sleep(c);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            go.liveActive = false;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
                behaviours.Remove(mb);
                invokes.RemoveAll(e => e.owner == mb);
            }
            c.destroyed = true;
        }

        // --- messages, called by reflection since they are private ---

        private static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            return methods.GetOrAdd(type.AssemblyQualifiedName + ":" + name + ":" + paramCount, _ =>
            {
                for (Type k = type; k != null && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
                {
                    foreach (MethodInfo m in k.GetMethods(Declared))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount)
                        {
                            return m;
                        }
                    }
                }
                return null;
            });
        }

        private static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        private static object Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 0);
            return m == null ? null : Call(mb, m, null);
        }

        private static void SendToLive(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.enableCalled && !mb.destroyed && mb.go.liveActive)
                {
                    Send(mb, message);
                }
            }
        }

        private static void SendToAwake(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                MethodInfo m = FindMethod(mb.GetType(), message, arg == null ? 0 : 1);
                if (m != null && mb.awoken && mb.enableCalled && !mb.destroyed)
                {
                    Call(mb, m, arg == null ? null : new[] { arg });
                }
            }
        }

        internal static void SendMessage(GameObject go, string name)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo m = FindMethod(c.GetType(), name, 0);
                if (m != null)
                {
                    Call(c, m, null);
                }
                received |= m != null;
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            MethodInfo m = FindMethod(owner.GetType(), name, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = owner, method = m, next = Time.time + time, repeat = repeat });
        }

        // Invokes keep firing while the object is inactive; they end with it.
        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!e.owner)
                {
                    invokes.Remove(e);
                }
                else if (e.next <= Time.time)
                {
                    if (e.repeat > 0f)
                    {
                        e.next += e.repeat;
                    }
                    else
                    {
                        invokes.Remove(e);
                    }
                    Call(e.owner, e.method, null);
                }
            }
        }

        // --- serialized fields, placeholders ---

        private static bool IsCore(Type k)
        {
            return k == null || k == typeof(Object) || k == typeof(Component) || k == typeof(Behaviour)
                || k == typeof(MonoBehaviour) || k == typeof(ScriptableObject) || k == typeof(Transform) || k == typeof(RectTransform);
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
            {
                return false;
            }
            // Any public instance field counts, whatever its type. Unity also leaves out fields
            // whose type it cannot serialize, such as dictionaries.
            if (f.IsPublic)
            {
                return true;
            }
            foreach (CustomAttributeData a in f.CustomAttributes)
            {
                if (a.AttributeType.Name == "SerializeField")
                {
                    return true;
                }
            }
            return false;
        }

        // Public and [SerializeField] fields, as the engine serializes them.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            return serialized.GetOrAdd(type, t =>
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type k = t; !IsCore(k); k = k.BaseType)
                {
                    foreach (FieldInfo f in k.GetFields(Declared))
                    {
                        if (IsSerialized(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                return list.ToArray();
            });
        }

        // What Instantiate copies: serialized fields of the game's types, all state of the stand-ins' own types.
        internal static FieldInfo[] CopiedFields(Type type)
        {
            return copied.GetOrAdd(type, t =>
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type k = t; !IsCore(k); k = k.BaseType)
                {
                    foreach (FieldInfo f in k.GetFields(Declared))
                    {
                        if (k.Assembly == typeof(Object).Assembly ? !f.IsLiteral : IsSerialized(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                return list.ToArray();
            });
        }

        // A null reference field of an engine object type gets a blank object, as a wired scene has one.
        private static void FillPlaceholders(object target, int depth, bool prefab)
        {
            if (target is Transform)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(target) == null)
                {
                    Object p = MakePlaceholder(f.FieldType, f.Name, depth, prefab);
                    if (p != null)
                    {
                        // In a Unity player an unassigned serialized reference stays null. Here it
                        // holds a placeholder once the scene is built or the component is added,
                        // so such a field no longer reads as null.
                        f.SetValue(target, p);
                    }
                }
            }
        }

        private static Object MakePlaceholder(Type type, string name, int depth, bool prefab)
        {
            if (depth >= PlaceholderDepth || type.IsAbstract)
            {
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = prefab ? CreatePrefab(name) : new GameObject(name);
                go.isPlaceholder = true;
                if (type == typeof(GameObject))
                {
                    return go;
                }
                // The game's own scripts wait inactive (no Awake, no Update) until the game activates them.
                go.activeSelfFlag = !typeof(MonoBehaviour).IsAssignableFrom(type) || type.Assembly == typeof(Object).Assembly;
                Component c = go.AddRaw(type);
                foreach (Component added in go.components)
                {
                    if (added is MonoBehaviour mb && !behaviours.Contains(mb))
                    {
                        behaviours.Add(mb);
                    }
                    FillPlaceholders(added, depth + 1, prefab);
                }
                if (go.born)
                {
                    RefreshActive(go);
                }
                return c;
            }
            Object asset;
            try
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                asset = (Object)RuntimeHelpers.GetUninitializedObject(type);
            }
            asset.name = name;
            FillPlaceholders(asset, depth + 1, prefab);
            return asset;
        }
    }
}
