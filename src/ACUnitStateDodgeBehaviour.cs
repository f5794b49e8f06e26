/*
 * Marks the unit view on the animator's object as dodging when the state is entered; the update
 * override does nothing.
 */
using UnityEngine;

using DragonBones;

public class ACUnitStateDodgeBehaviour : StateMachineBehaviour {

	public ACUnitStateDodgeBehaviour() {
	}

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        ACUnitStateUtil.SetState(animator, BUnitState.Dodge);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }
}
