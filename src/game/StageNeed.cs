using System;
using UnityEngine;

namespace game
{
    [Serializable]
    public class StageNeed
    {
        public ResourceList Resources = new ResourceList();

        /// <summary>
        /// While set, the stage cannot be started and the bubble names what is still missing.
        /// </summary>
        public GameObject NeedShow;
    }
}
