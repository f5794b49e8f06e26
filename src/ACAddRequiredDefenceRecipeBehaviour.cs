/*
 * Advances the animator to its next state as soon as this state is entered, without touching
 * player data.
 */
using UnityEngine;

public class ACAddRequiredDefenceRecipeBehaviour : StateMachineBehaviour {
    public UnitCode unitCode;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
