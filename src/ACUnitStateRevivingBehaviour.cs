/*
 * Brackets the revive state: calls Reviving on the unit view at entry and ReviveComplete at exit.
 * Either call is skipped when the animator's object has no BUnitView.
 */
using UnityEngine;

using DragonBones;

public class ACUnitStateRevivingBehaviour : StateMachineBehaviour {

    public ACUnitStateRevivingBehaviour() {
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BUnitView unitView = animator.gameObject.GetComponent<BUnitView>();
        if (unitView != null) {
            unitView.Reviving();
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BUnitView unitView = animator.gameObject.GetComponent<BUnitView>();
        if (unitView != null) {
            unitView.ReviveComplete();
        }
    }
}
