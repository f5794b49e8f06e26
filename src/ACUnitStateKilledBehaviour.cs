/*
 * A state behaviour whose entry hook is empty, so entering the state runs nothing here.
 */
using UnityEngine;

using DragonBones;

public class ACUnitStateKilledBehaviour : StateMachineBehaviour {

	public ACUnitStateKilledBehaviour() {
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }
}
