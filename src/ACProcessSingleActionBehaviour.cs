/*
 * On state entry, applies one command, chosen by actionIndex, from the target set chosen by
 * targetSetIndex to that target's unit model, then advances with nextStateTrigger.
 */
using System;
using UnityEngine;

public class ACProcessSingleActionBehaviour : StateMachineBehaviour {

    public int targetSetIndex;
    public int actionIndex;

    public ACProcessSingleActionBehaviour() {
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Debug.LogError("Don't use this. Use SkillApplyToGroup.instance count instead");
        BSkillApplyToUnitModel target = ACBehaviourUtil.GetApplyToToUnit(animator, targetSetIndex);

        // An index past the end of the action list applies nothing and is only logged; the trigger
        // still fires.
        if (actionIndex < target.actions.Count) {
            BBaseCommand action = target.actions[actionIndex];
            action.Apply(target.unitModel);
        } else {
            Debug.LogError("Missing actions at index? " + actionIndex + " count:" + target.actions.Count);
        }

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
