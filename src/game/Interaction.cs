using System;
using UnityEngine.Events;

namespace game
{
    /// <summary>
    /// Scene hooks of a stage: StartInteraction gets the work time when work starts.
    /// </summary>
    [Serializable]
    public class Interaction
    {
        public UnityEventFloat StartInteraction = new UnityEventFloat();
        public UnityEvent EndInteraction = new UnityEvent();
    }
}
