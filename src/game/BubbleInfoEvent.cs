/*
 * A non-generic UnityEvent subclass carrying a BubbleInfo, marked Serializable so Unity can store
 * it.
 */
using System;
using UnityEngine.Events;

namespace game
{
    [Serializable]
    public class BubbleInfoEvent : UnityEvent<BubbleInfo> {}
}
