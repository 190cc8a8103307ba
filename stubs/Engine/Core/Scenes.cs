// Stand-in for UnityEngine.SceneManagement: scenes are built from the host's scene table (EngineHost).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
        public bool IsValid() => !string.IsNullOrEmpty(name);
        public bool isLoaded => IsValid();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(EngineHost.s_ActiveScene);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!EngineHost.HasScene(sceneName)) { Debug.LogError($"Scene '{sceneName}' couldn't be loaded: not in the scene table"); return; }
            EngineHost.RequestLoad(sceneName, mode, null);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!EngineHost.HasScene(sceneName)) { Debug.LogError($"Scene '{sceneName}' couldn't be loaded: not in the scene table"); return null; }
            var op = new AsyncOperation();
            EngineHost.RequestLoad(sceneName, mode, op);
            return op;
        }
        /// <summary>
        /// Unlike Unity, which gives null for a scene that isn't valid, any name gives an operation
        /// here, completed at the end of the frame.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineHost.AtEndOfFrame(() =>
            {
                foreach (var r in EngineHost.Roots) if (r.m_Scene == sceneName) EngineHost.DestroyNow(r);
                op.Complete();
            });
            return op;
        }
    }
}
