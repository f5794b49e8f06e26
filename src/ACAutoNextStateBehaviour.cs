/*
 * Fires the shared next-state trigger on entry, so this state passes straight through.
 */
using UnityEngine;

public class ACAutoNextStateBehaviour : StateMachineBehaviour
{

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        
    }
}
