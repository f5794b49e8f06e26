/*
 * Holds its state for about 0.8 seconds of frame time, then fires nextStateTrigger.
 */
using UnityEngine;

public class ACDisplaySoulSkillNameBehaviour : StateMachineBehaviour {

	float nextStateCountdown;
	public ACDisplaySoulSkillNameBehaviour() {
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		nextStateCountdown = 0.8f;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		nextStateCountdown -= Time.deltaTime;
		// The trigger is set again on every update once the countdown goes negative, until the
		// controller leaves the state.
		if( nextStateCountdown<0 ) {
			animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
		}
	}
}
