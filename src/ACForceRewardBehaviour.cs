/*
 * Replaces the current combat's loot with one fixed standard scroll per listed skill, then
 * advances.
 */
using UnityEngine;
using System.Collections.Generic;

public class ACForceRewardBehaviour : StateMachineBehaviour {
    public List<SkillCode> skillScrollCodes;
    public bool disableStandardRewards = true;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BGameControllerView gcv = GameObject.FindObjectOfType<BGameControllerView>();
        // Clearing first drops every reward rolled earlier. A code listed twice adds its scroll
        // twice.
        gcv.combatLoot.combatLS.loot.Clear();
        foreach(SkillCode skillCode in skillScrollCodes) {
            gcv.combatLoot.combatLS.AddFixedSkillScroll(SkillScrollType.Standard, skillCode);
        }

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
