// Stand-in for UnityEngine.SceneManagement (and the UnityAction delegates): scenes are builders the host registers with
// AddScene; LoadScene runs the next one at the start of the next Engine.Frame().
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(int index) { buildIndex = index; }
        public int buildIndex { get; }
        public string name => buildIndex >= 0 && buildIndex < Engine.scenes.Count ? Engine.scenes[buildIndex].name : "";
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void AddScene(string name, Action build) => Engine.scenes.Add((name, build));

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Count) Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded");
            else Engine.pendingScene = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => string.Equals(s.name, sceneName, StringComparison.OrdinalIgnoreCase)));

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        internal static void RaiseLoaded()
        {
            foreach (UnityAction<Scene, LoadSceneMode> d in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
                Engine.Guard(() => d(GetActiveScene(), LoadSceneMode.Single));
        }

        /// <summary>
        /// Drops every sceneLoaded handler at once; Unity's SceneManager has no such call.
        /// </summary>
        internal static void ClearLoaded() => sceneLoaded = null;
    }
}
