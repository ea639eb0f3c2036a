// Stand-in for the Unity engine's scene loading: scenes are built by builders the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists in this stub; Unity's LoadSceneMode also offers Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex { get; }
        internal Scene(int buildIndex) { this.buildIndex = buildIndex; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static int active = -1, pending = -1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Takes place at the end of the current frame.
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene(active);

        internal static void LoadPending()
        {
            int index = pending;
            if (index < 0) return;
            pending = -1;
            if (!builders.TryGetValue(index, out Action build))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded.");
                return;
            }
            foreach (GameObject go in EngineHost.RootObjects().Where(g => !g.kept)) Object.Destroy(go);
            active = index;
            var built = World.pending = new List<Component>();
            try { build(); }
            finally { World.pending = null; }
            World.Wake(built);
            try { sceneLoaded?.Invoke(new Scene(index), LoadSceneMode.Single); }
            catch (Exception e) { World.Report(e); }
        }
    }
}
