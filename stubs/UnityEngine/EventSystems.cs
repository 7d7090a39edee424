// Stand-in for the Unity engine (not the engine): UIBehaviour, the base of UI components, and EventSystem.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : Behaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour { }
}
