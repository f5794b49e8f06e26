/*
 * On state entry, finds the BUnitView on the animator's object and switches it to its dead state
 * through SetDeadState.
 */
using UnityEngine;

using DragonBones;

public class ACUnitStateDeadBehaviour : StateMachineBehaviour {

	public ACUnitStateDeadBehaviour() {
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BUnitView view = animator.gameObject.GetComponent<BUnitView>();
        view.SetDeadState();
    }
}
