using UnityEngine;
using UnityEngine.SceneManagement;

namespace game
{
    /// <summary>
    /// Persistent singleton that changes scenes; duplicates made on scene load destroy themselves.
    /// </summary>
    public class CSceneManager : MonoBehaviour
    {
        public static CSceneManager Instance;

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        public void moveToScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
