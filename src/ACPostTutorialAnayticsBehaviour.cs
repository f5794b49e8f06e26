/*
 * Reports the configured tutorial step as complete to the analytics manager on state entry, then
 * advances to the next state.
 */
using UnityEngine;

using UnityEngine.Assertions;

public class ACPostTutorialAnayticsBehaviour : StateMachineBehaviour
{
    public int step;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AnalyticsManager.singleton.TutorialStepComplete(step);
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
