/*
 * Fires a configured trigger and the shared next-state trigger in the same frame, so the state
 * sets another parameter as it passes through.
 */
using UnityEngine;

public class ACTriggerBehaviour : StateMachineBehaviour
{
    public string trigger;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetTrigger(trigger);
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
