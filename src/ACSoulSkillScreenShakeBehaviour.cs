/*
 * Animator state behaviour that only fires the next-state trigger on entering its state.
 */
using UnityEngine;

public class ACSoulSkillScreenShakeBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
