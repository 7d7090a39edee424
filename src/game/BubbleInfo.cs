using UnityEngine;

namespace game
{
    /// <summary>
    /// What the info bubble shows: a title (text or text key), where, the price and income, the
    /// worker type that would go and what still blocks the stage.
    /// </summary>
    public class BubbleInfo
    {
        public string title;
        public Vector3 position;
        public ResourceList need;
        public ResourceList income;
        public E_PEOPLE_TYPE worker_type;
        public GameObject need_show;

        /// <summary>
        /// Seconds the pointer must rest before the bubble appears.
        /// </summary>
        public float deltaTime = 0.3f;

        // Counters filled by the object's OnBubbleInfoApdate listeners; shown when not zero.
        public int afterCount;
        public int timesLeft;

        public BubbleInfo(string _title, Vector3 _position, ResourceList _need)
            : this(_title, _position, _need, null, E_PEOPLE_TYPE.E_TIME, null)
        {
        }

        public BubbleInfo(string _title, Vector3 _position, ResourceList _need, ResourceList _income, E_PEOPLE_TYPE _worker_type)
            : this(_title, _position, _need, _income, _worker_type, null)
        {
        }

        public BubbleInfo(string _title, Vector3 _position, ResourceList _need, ResourceList _income, E_PEOPLE_TYPE _worker_type, GameObject _need_show)
        {
            title = _title;
            position = _position;
            need = _need;
            income = _income;
            worker_type = _worker_type;
            need_show = _need_show;
        }
    }
}
