/*
 * On entering its state, lowers the animator's animationLock integer by one and fires
 * nextStateTrigger, so each pass through the state counts one lock down.
 */
using UnityEngine;

public class ACDecAnimationLockBehaviour : StateMachineBehaviour {


	public ACDecAnimationLockBehaviour() {
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        int animationLockCount = animator.GetInteger(BUnitAnimationHashID.animationLock);
        animationLockCount--;
        animator.SetInteger(BUnitAnimationHashID.animationLock, animationLockCount);
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
