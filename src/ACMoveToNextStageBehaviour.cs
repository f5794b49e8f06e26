/*
 * Walks a unit forward to the next stage and makes that spot its new default position. Non-tower
 * stages shift the target right by nextStageDistance. Tower stages use two legs: the unit first
 * walks left by towerFloorNextStageDistance while facing left, then snaps up one floor and walks
 * right back to its starting x. Hidden units advance the animator at once without moving.
 */
using UnityEngine;
using System;

public class ACMoveToNextStageBehaviour : StateMachineBehaviour
{
    BUnitView unitView;
    Vector3 moveTo;
    float moveSpeed;
    float startCountdown;
    bool movingOut;
    bool isTower;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        unitView = animator.gameObject.GetComponent<BUnitView>();
		// Without a BUnitView neither method does anything, and no trigger is fired.
		if (unitView == null){
			return;
		}
		
        if (unitView.unitModel.hiddenUnit)
        {
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            return;
        }
        isTower = unitView.gameControllerView.IsTower;
		moveSpeed = unitView.gameControllerView.config.runSpeed * UnityEngine.Random.Range(0.95f,1.05f);
        unitView.hpBar.SetVisible(false);
        moveTo = unitView.defaultPosition;
        if (isTower)
        {
            movingOut = true;
            moveTo.x -= unitView.gameControllerView.config.towerFloorNextStageDistance;
            unitView.facingRight = false;
        }
        else
        {
            moveTo.x += unitView.gameControllerView.config.nextStageDistance;
        }
        unitView.state = BUnitState.MovingToNextStage;
        unitView.defaultPosition = moveTo;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (unitView == null){
            return;
        }
        unitView.state = BUnitState.MovingToNextStage;
        moveSpeed = 8f;
        unitView.transform.position = Vector3.MoveTowards(unitView.transform.position, moveTo, moveSpeed * Time.deltaTime);

        // Being within 0.01 counts as arrived. Tower example with default x 0, floor distance 5
        // and floor height 3: the unit walks to x -5, is lifted by 3, then walks back to x 0 on
        // the upper floor before the trigger fires.
        if (Vector3.Distance(unitView.transform.position, moveTo) < 0.01f)
        {
            if (isTower && movingOut)
            {

                movingOut = false;
                moveTo.x += unitView.gameControllerView.config.towerFloorNextStageDistance;
                moveTo.y += unitView.gameControllerView.config.towerFloorHeight;
                Vector3 pos = unitView.transform.position;
                pos.y += unitView.gameControllerView.config.towerFloorHeight;
                unitView.transform.position = pos;
                unitView.facingRight = true;
                unitView.defaultPosition = moveTo;
            }
            else
            {
                unitView.hpBar.SetVisible(false);
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            }
        }
    }
}
