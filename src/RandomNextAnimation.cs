/*
 * Picks a weighted random transition each time its animator state is entered. The weights become
 * running sums once in Awake; on entry a random point below the total selects the first sum above
 * it, and that index is written to transitionIndex counting from 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomNextAnimation : StateMachineBehaviour
{
    public List<float> probabilities = new List<float>();
    private float[] probabilitiesSum;
    private int count;

    void Awake()
    {
        count = probabilities.Count;
        if (count <= 0) return;

        probabilitiesSum = new float[count];
        probabilitiesSum[0] = probabilities[0];
        for (int i = 1; i < count; i++)
        {
            // With weights 1, 2 and 1 the sums are 1, 3 and 4.
            probabilitiesSum[i] = probabilitiesSum[i - 1] + probabilities[i];
        }
    }

    // OnStateEnter第一帧执行
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OnState(animator);
    }

    private void OnState(Animator animator)
    {
        if (count <= 0) return;
        float prob = UnityEngine.Random.Range(0f, probabilitiesSum[count - 1]);
        int nextIndex = 0;
        for (int i = 0; i < count; i++)
        {
            // With sums 1, 3 and 4, a roll of 2.5 first falls below 3, so index 1 is chosen and
            // transitionIndex becomes 2; if no sum is above the roll, index 0 is kept.
            if (prob < probabilitiesSum[i])
            {
                nextIndex = i;
                break;
            }
        }
        animator.SetInteger("transitionIndex", nextIndex + 1);
    }
}
