// Stand-in for the Unity engine (not the engine): the UnityEngine.AI namespace (imported, unused).
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour { }
}
