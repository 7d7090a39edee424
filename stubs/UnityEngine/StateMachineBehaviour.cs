// Stand-in for the Unity engine (not the engine): StateMachineBehaviour and AnimatorStateInfo.
namespace UnityEngine
{
    /// <summary>
    /// Unity also has OnStateMove, OnStateIK, OnStateMachineEnter and OnStateMachineExit, which are
    /// not declared here.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string shortName, layerName;
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public int nameHash { get { return fullPathHash; } }
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return name == shortName || name == layerName + "." + shortName; }
    }
}
