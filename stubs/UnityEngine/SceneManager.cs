// Stand-in for the Unity engine (not the engine): SceneManager.LoadScene, carried out at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string pendingLoad;

        public static void LoadScene(string sceneName)
        {
            Debug.Log("LoadScene " + sceneName);
            pendingLoad = sceneName;
        }

        public static Scene GetActiveScene() { return new Scene { name = Host.SceneName }; }
    }
}
