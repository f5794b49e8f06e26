/*
 * Clears the cooldown of every active skill on the unit at a fixed grid cell, then advances the
 * animator.
 */
using UnityEngine;

public class ACAutoCompleteCooldownAtCellBehaviour : StateMachineBehaviour {
    public int row;
    public int column;
    public bool enemyTeam = true;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BGameControllerView gcv = GameObject.FindObjectOfType<BGameControllerView>();
        // The default enemyTeam of true picks the enemy side. A unit must exist at row and column,
        // because its model is read without a check.
        BTeamView team = enemyTeam ? gcv.enemyTeam : gcv.playerTeam;
        BUnitView unit = team.GetUnit(row, column);
        foreach(BSkillModel skill in unit.unitModel.activeSkills) {
            skill.EndCooldown();
        }
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
