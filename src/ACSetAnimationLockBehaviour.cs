/*
 * On state entry, resets the animator's animationLock integer to lockCount (two unless set in the
 * inspector), then fires nextStateTrigger.
 */
using UnityEngine;

public class ACSetAnimationLockBehaviour : StateMachineBehaviour {

	public int lockCount = 2;

	public ACSetAnimationLockBehaviour() {
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetInteger (BUnitAnimationHashID.animationLock, lockCount);
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
