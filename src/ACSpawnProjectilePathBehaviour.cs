/*
 * Spawns a projectile at the unit's target position when this animator state is entered. It hands
 * the projectile the active turn's chosen target set, sorted by board position. It then counts the
 * target, resets that set's counter and fires NextState.
 */
using System.Collections.Generic;
using UnityEngine;

public class ACSpawnProjectilePathBehaviour : StateMachineBehaviour
{
    public bool randomTargetOrder = true;
    public int targetSetIndex;
    public Transform projectilePrefab;
    public RuntimeAnimatorController animationController;
    public Vector3 offset;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BUnitView unitView = animator.gameObject.GetComponent<BUnitView>();
        Transform targetTransform = unitView.targetPos;
        BProjectileView projectile = BProjectileViewUtil.SpawnProjectile(targetTransform, projectilePrefab, unitView, animationController, offset);

        BSkillApplyToModel applyToSet = unitView.gameControllerView.activeTurn.GetApplyToSet(this.targetSetIndex);

        // Copying into a new list lets the sort leave the turn's own unitActions order untouched.
        List<BSkillApplyToUnitModel> list = new List<BSkillApplyToUnitModel>();
        list.AddRange(applyToSet.unitActions);
        // Sorts by ascending row, then by column; targets at (1,2), (0,5), (1,0) come out as
        // (0,5), (1,0), (1,2).
        list.Sort((p1, p2) =>
        {
            if (p1.unitModel.row == p2.unitModel.row)
            {
                return p1.unitModel.column - p2.unitModel.column;
            }
            else
            {
                return p1.unitModel.row - p2.unitModel.row;
            }
        });

        projectile.Init(unitView, list);
        projectile.transform.rotation = targetTransform.rotation;

        unitView.gameControllerView.activeTurn.targetCount++;

        // With targetSetIndex 2, the integer parameter reset here is "TargetSetCount2".
        string applyToSetName = "TargetSetCount" + targetSetIndex.ToString();
        animator.SetInteger(applyToSetName, 0);
        animator.SetTrigger("NextState");
    }
}
