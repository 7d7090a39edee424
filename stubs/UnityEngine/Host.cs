// Stand-in for the Unity engine (not the engine): Host, the console host's handle on the engine (frames, input, scenes).
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;
        public static Vector3 MousePosition { get { return Input.pointer; } set { Input.pointer = value; } }
        public static string SceneName { get; set; } = "";
        public static Func<string, bool> SceneBuilder { get; set; }
        public static bool QuitRequested { get; set; }

        public static void Reset(int seed = 1)
        {
            World.Clear();
            Coroutines.Clear();
            Resources.Clear();
            Input.Reset();
            Time.Reset();
            Mouse.Reset();
            Random.InitState(seed);
            SceneManager.pendingLoad = null;
            SceneName = "";
            SceneBuilder = null;
            QuitRequested = false;
        }

        // Objects made between BeginScene and EndScene are the scene; their Awake/OnEnable wait for EndScene.
        public static void BeginScene(string name)
        {
            SceneName = name;
            World.building = true;
        }

        public static void EndScene()
        {
            World.building = false;
            GameObject[] made = World.objects.FindAll(g => g.pending).ToArray();
            foreach (GameObject g in made) g.pending = false;
            foreach (GameObject g in made)
                if (!g.Quiet && g.activeInHierarchy)
                    foreach (Component c in g.comps.ToArray()) World.Wake(c);
        }

        // Marks a hierarchy as a prefab asset: never updated or found, only instantiated.
        public static GameObject Prefab(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.prefab = true;
            return root;
        }

        public static void SetMouseButton(int button, bool down) { Input.wantButton[button] = down; }
        public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>
        /// Only Start and Update messages are sent in this loop; a Unity frame also has FixedUpdate
        /// and LateUpdate steps.
        /// </summary>
        public static void Frame()
        {
            Time.Tick(FrameTime);
            Input.BeginFrame();
            Mouse.Send();
            Component[] live = World.components.ToArray();
            foreach (Component c in live)
                if (c is MonoBehaviour m && Runs(m) && !m.started) { m.started = true; Messages.Send(m, "Start"); }
            foreach (Component c in live)
                if (c is MonoBehaviour m && Runs(m) && m.started) Messages.Send(m, "Update");
            Coroutines.Resume();
            foreach (Component c in live)
                if (c is Animator a && !a.destroyed && a.enabled && a.gameObject.IsLive) a.Tick();
            Coroutines.EndOfFrame();
            World.Reap();
            string load = SceneManager.pendingLoad;
            if (load != null) LoadNow(load);
        }

        static bool Runs(MonoBehaviour m) { return !m.destroyed && m.awoken && m.enabled && !m.gameObject.dying && m.gameObject.IsLive; }

        static void LoadNow(string name)
        {
            SceneManager.pendingLoad = null;
            foreach (GameObject g in World.objects.ToArray())
                if (!g.destroyed && !g.prefab && g.transform.parent == null && !g.keep) World.DestroyNow(g);
            SceneName = name;
            if (SceneBuilder != null) SceneBuilder(name);
        }
    }
}
