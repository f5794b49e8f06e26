/*
 * On entering its state, looks up the skill target for targetSetIndex through ACBehaviourUtil,
 * applies it, then fires nextStateTrigger to advance.
 */
using UnityEngine;

public class ACProcessActionsBehaviour : StateMachineBehaviour {

    public int targetSetIndex;

    public ACProcessActionsBehaviour() {
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BSkillApplyToUnitModel target = ACBehaviourUtil.GetApplyToToUnit(animator, targetSetIndex);
        target.Apply();

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
