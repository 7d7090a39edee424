/*
 * On entering the state, logs and replaces the animator's avatar with avatar_death.
 */
using UnityEngine;

namespace game
{
public class ChangeAvatar : StateMachineBehaviour
{
    public Avatar avatar_walk;
    public Avatar avatar_death;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log("-----OnStateEnter !");
        animator.avatar = avatar_death;
    }
}
}
