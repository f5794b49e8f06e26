/*
 * Ends a unit's skill once its first target set is used up. Entry resets the completion flag and
 * decrements the active turn's targetCount once. Each update reads TargetSetCount0, which
 * ACNextTargetBehaviour writes for index 0, and calls EndSkillOnNextFrame when it reaches zero.
 */
using UnityEngine;

public class ACEndSkillBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// Stops EndSkillOnNextFrame from being called on every frame after the count reaches zero. It
    /// is reset on entry so a re-entered state can finish again.
    /// </summary>
    private bool complete = false;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        complete = false;
        IUnitView owner = ACBehaviourUtil.GetIUnitComponent(animator);
        (owner as BUnitView).gameControllerView.activeTurn.targetCount--;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (complete) {
            return;
        }
        int targetsRemaining = animator.GetInteger("TargetSetCount0");
        if (targetsRemaining == 0) {
            complete = true;
            IUnitView owner = ACBehaviourUtil.GetIUnitComponent(animator);
            owner.EndSkillOnNextFrame();
        }
    }
}
