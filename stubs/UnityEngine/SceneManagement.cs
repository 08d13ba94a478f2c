// Stand-in for Unity's SceneManagement: a plain replacement written for this project, not Unity's code.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeScene;

        /// <summary>The load happens at the end of the frame; Engine.SceneBuilder then builds the scene.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = activeScene };
    }
}
