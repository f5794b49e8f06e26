/*
 * Animator state behaviour that fires the next-state trigger as soon as its state is entered.
 */
using UnityEngine;

public class ACEffectSetIconBehaviour : StateMachineBehaviour
{
    public Transform buttonPrefab;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
