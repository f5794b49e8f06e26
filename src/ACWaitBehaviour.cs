/*
 * Tutorial animator step that counts down duration seconds of frame time and fires the next-state
 * trigger once the countdown drops below zero.
 */
using UnityEngine;

public class ACWaitBehaviour : StateMachineBehaviour {
	
	public float duration = 0;
	private float countdown;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		this.countdown = this.duration;
	}
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// After the trigger fires, the countdown stays negative, so it does not fire again; a
		// duration of 0 fires on the first update.
		if (this.countdown >= 0f)
		{
			this.countdown -= Time.deltaTime;
			if (this.countdown < 0f)
			{
				animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
			}
		}
	}
}
