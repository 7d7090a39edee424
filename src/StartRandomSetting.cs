/*
 * Gives the state a random speed parameter between minSpeed and maxSpeed on entry, and keeps
 * transitionIndex at 1 on every update while the state runs.
 */
using UnityEngine;

public class StartRandomSetting : StateMachineBehaviour
{
    public float minSpeed = 0.9f;
    public float maxSpeed = 1.2f;
    private float speed;

    void Awake()
    {
        // Picked once per behaviour instance, so every entry into the state reuses the same speed.
        speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
    }

    //OnStateEnter 时为 walk 设置随机速度
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetFloat("speed", speed);
    }

    // 将上一个 walk 状态设置为 transition 中的 walk
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("transitionIndex", 1);
    }
}
