/*
 * Sets the unit view's state to Idle through ACUnitStateUtil whenever the state is entered;
 * updates do nothing.
 */
using UnityEngine;

using DragonBones;

public class ACUnitStateIdleBehaviour : StateMachineBehaviour {

	public ACUnitStateIdleBehaviour() {
	}

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        ACUnitStateUtil.SetState(animator, BUnitState.Idle);
    }

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

	}
}
