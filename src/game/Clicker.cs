using UnityEngine;

namespace game
{
    /// <summary>
    /// The object's own click worker: shown while a click stage waits, a click on it ends the
    /// work. Lives on a child of the CUniversalObject with its own collider.
    /// </summary>
    public class Clicker : MonoBehaviour, IUniversalWorker
    {
        public E_PEOPLE_TYPE worker_type
        {
            get
            {
                return E_PEOPLE_TYPE.E_CLICK;
            }
        }

        public void SetWorkAnimation(string animationName, float animationTime)
        {
            SetWorkAnimation(animationTime);
        }

        /// <summary>
        /// Click work has no time limit (WorkTime below zero): the clicker just waits, visible.
        /// </summary>
        public void SetWorkAnimation(float animationTime)
        {
            gameObject.SetActive(true);
        }

        public void StopWorking(CUniversalObject obj)
        {
            gameObject.SetActive(false);
        }

        void OnMouseUp()
        {
            if (CLevelController.Instance.isUIPanelVisible())
            {
                return;
            }
            GetComponentInParent<CUniversalObject>().finishWorking(this);
        }
    }
}
