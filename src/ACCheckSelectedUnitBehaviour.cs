/*
 * Waits in two phases for the player to select the enemy at a fixed cell and then damage it.
 * OnStateEnter stores the team and target unit in fields that OnStateUpdate reads every frame.
 * Phase one polls the other team's selectedEnemyUnit until its row and column match. Phase two
 * blocks input, lets the AI run, and waits for the target to lose health before input is restored
 * and the animator advances.
 */
using UnityEngine;

public class ACCheckSelectedUnitBehaviour : StateMachineBehaviour
{
    public int row;
    public int column;
    public bool enemyTeam = true;
    BTeamView team;
    private BUnitView targetUnit;
    private bool waitUntilKilled = false;
    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BGameControllerView gcv = GameObject.FindObjectOfType<BGameControllerView>();
        team = enemyTeam ? gcv.enemyTeam : gcv.playerTeam;
        targetUnit = team.GetUnit(row, column);
    }
    
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (waitUntilKilled) {
            // HPPercent below 1.0 means any damage at all ends the wait, not only a kill.
            if (targetUnit.HPPercent < 1.0f) {
                team.gameControllerView.enableInput = true;
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            }
        } else {
            BUnitView selectedEnemy = team.OtherTeam.selectedEnemyUnit;
            if (selectedEnemy != null && selectedEnemy.row == row && selectedEnemy.column == column) {
                waitUntilKilled = true;

                team.gameControllerView.enableInput = false;
                team.gameControllerView.aiPaused = false;

                waitUntilKilled = true;
            }
        }
    }
}
