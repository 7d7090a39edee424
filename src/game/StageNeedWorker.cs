using System;

namespace game
{
    [Serializable]
    public class StageNeedWorker
    {
        public E_PEOPLE_TYPE workerType;

        /// <summary>
        /// Work animation the worker plays on its animator layer 2.
        /// </summary>
        public string Animation;
    }
}
