/*
 * Ends the cooldown of one chosen skill on each player-side unit in the current combat, then
 * advances.
 */
using UnityEngine;

public class ACCombatSingleSkillEnabledBehaviour : StateMachineBehaviour {
    public SkillCode enabledSkill;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BGameControllerView gcv = GameObject.FindObjectOfType<BGameControllerView>();
        foreach(BUnitModel unit in gcv.battleModel.currentCombat.p1Team.units) {
            foreach(BSkillModel skill in unit.activeSkills) {
                if (skill.SkillCode == enabledSkill) {
                    skill.EndCooldown();
                    // This break leaves only the inner loop, so each unit gets at most one
                    // matching skill reset while the outer loop still visits every unit.
                    break;
                }
            }
        }
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
