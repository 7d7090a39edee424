using UnityEngine;

namespace game
{
    /// <summary>
    /// Holds a worker's tools as children. Before each new action the tools are put away; the
    /// animation of the action takes out the one it uses.
    /// </summary>
    public class ToolsActivator : MonoBehaviour
    {
        public void SetReady()
        {
            foreach (Transform tool in transform)
            {
                tool.gameObject.SetActive(false);
            }
        }
    }
}
