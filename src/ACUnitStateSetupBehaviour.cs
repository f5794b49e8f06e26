/*
 * A state behaviour with an empty entry hook, so it takes no action.
 */
using UnityEngine;

using DragonBones;

public class ACUnitStateSetupBehaviour : StateMachineBehaviour {

	public ACUnitStateSetupBehaviour() {
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
	}
}
