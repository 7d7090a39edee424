// Stand-in for the Unity engine (not the engine): Application.Quit, which ends the host's run.
namespace UnityEngine
{
    public static class Application
    {
        public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
    }
}
