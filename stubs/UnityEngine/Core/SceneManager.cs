// Stand-in for Unity: SceneManager, Scene and AsyncOperation (scenes are built by builders the host registers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// A handler added after Finish has already run is never called here, unlike Unity, which
        /// calls a handler added to a finished operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        public bool isLoaded { get { return SceneManager.Data(_handle)?.loaded ?? false; } }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        private sealed class Entry
        {
            public string name;
            public int buildIndex;
            public Action builder;
        }

        private static readonly List<Entry> registered = new List<Entry>();
        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly List<Action> pending = new List<Action>();
        private static int nextHandle = 1;
        private static int activeHandle;

        internal static int ActiveHandle
        {
            get
            {
                if (Data(activeHandle) == null)
                {
                    // Objects made before any scene belong to an untitled one, as in an empty player.
                    activeHandle = NewScene("", -1).handle;
                }
                return activeHandle;
            }
        }

        internal static void Register(string name, int buildIndex, Action builder)
        {
            registered.RemoveAll(e => e.name == name || e.buildIndex == buildIndex);
            registered.Add(new Entry { name = name, buildIndex = buildIndex, builder = builder });
        }

        internal static SceneData Data(int handle)
        {
            return scenes.Find(s => s.handle == handle);
        }

        private static SceneData NewScene(string name, int buildIndex)
        {
            SceneData s = new SceneData { handle = nextHandle++, name = name, buildIndex = buildIndex, loaded = true };
            scenes.Add(s);
            return s;
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData s = scenes.Find(d => d.name == name);
            return new Scene(s != null ? s.handle : 0);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        // Outside a frame the scene loads at once; inside one, at the end of the frame.
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Request(Find(e => e.buildIndex == sceneBuildIndex, "index " + sceneBuildIndex), mode);
        }

        // Completes on a later frame (null, with an error logged, for a scene not registered).
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Entry e = Find(x => x.name == sceneName, sceneName);
            if (e == null)
            {
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            pending.Add(() => { Load(e, mode); op.Finish(); });
            return op;
        }

        /// <summary>
        /// An operation is always returned here, and it finishes even when no loaded scene has that
        /// name or the scene is the last one loaded; Unity returns null in those cases and does not
        /// unload the last loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            pending.Add(() =>
            {
                SceneData s = scenes.Find(d => d.name == sceneName && d.loaded);
                if (s != null)
                {
                    Unload(s);
                }
                op.Finish();
            });
            return op;
        }

        private static Entry Find(Predicate<Entry> match, string what)
        {
            Entry e = registered.Find(match);
            if (e == null)
            {
                Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings");
            }
            return e;
        }

        private static void Request(Entry e, LoadSceneMode mode)
        {
            if (e == null)
            {
                return;
            }
            if (HostLoop.inFrame || HostLoop.buildingScene != int.MinValue)
            {
                pending.Add(() => Load(e, mode));
            }
            else
            {
                Load(e, mode);
            }
        }

        internal static void RunPending()
        {
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action a in due)
            {
                a();
            }
        }

        // Single mode destroys the other scenes' objects, then the builder runs; its objects come
        // alive after it returns.
        private static void Load(Entry e, LoadSceneMode mode)
        {
            HostLoop.EnsureContext();
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in scenes.ToArray())
                {
                    Unload(s);
                }
            }
            SceneData scene = NewScene(e.name, e.buildIndex);
            if (mode == LoadSceneMode.Single)
            {
                activeHandle = scene.handle;
                Time.timeSinceLevelLoad = 0f;
            }
            HostLoop.buildingScene = scene.handle;
            try
            {
                e.builder();
            }
            finally
            {
                HostLoop.SceneBuilt();
                HostLoop.buildingScene = int.MinValue;
            }
        }

        private static void Unload(SceneData s)
        {
            foreach (GameObject go in HostLoop.ObjectsOf(s.handle))
            {
                if (go.transform.parentT == null)
                {
                    HostLoop.DestroyNow(go);
                }
            }
            s.loaded = false;
            scenes.Remove(s);
        }

        internal static void Clear()
        {
            registered.Clear();
            scenes.Clear();
            pending.Clear();
            activeHandle = 0;
        }
    }
}
