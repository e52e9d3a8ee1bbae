// Stand-in for UnityEngine.SceneManagement: build-index scenes that the host registers as
// building callbacks. Loading (logged) drops the old scene's objects, all but DontDestroyOnLoad ones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }

        public GameObject[] GetRootGameObjects() =>
            Runtime.objects.Where(go => go.transform.parent == null && !go.destroyed).ToArray();
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int active;
        static AsyncOperation loading;
        static int loadingIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>Progress rises over a few frames; then the scene is switched at the end of a frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            loadingIndex = sceneBuildIndex;
            return loading = new AsyncOperation();
        }

        internal static void Advance()
        {
            if (loading == null) return;
            if (loading.progress < 0.9f) { loading.progress = Math.Min(0.9f, loading.progress + 0.3f); return; }
            var op = loading;
            loading = null;
            Load(loadingIndex);
            op.progress = 1f;
            op.isDone = true;
        }

        internal static void Load(int index)
        {
            Runtime.Clear(false);
            active = index;
            Debug.Log("[Scene] " + index + " loads");
            Runtime.building++;
            try { scenes[index](); }
            finally { Runtime.EndBuilding(); }
        }

        internal static void Reset()
        {
            scenes.Clear();
            loading = null;
            active = 0;
        }
    }
}
