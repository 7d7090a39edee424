using UnityEngine;

namespace game
{
    /// <summary>
    /// A UI panel; the one opened last is the current panel, which Escape closes.
    /// </summary>
    public class Panel : MonoBehaviour
    {
        private static Panel curentPanel;

        public static Panel CurentPanel
        {
            get { return curentPanel; }
        }

        public void Open()
        {
            gameObject.SetActive(true);
            curentPanel = this;
        }

        public static void CloseCurentPanel()
        {
            if (!curentPanel)
                return;
            curentPanel.gameObject.SetActive(false);
            curentPanel = null;
        }
    }
}
