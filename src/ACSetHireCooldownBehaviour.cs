/*
 * Tutorial animator step that computes a time durationInMinutes after the current server UTC time
 * and then fires the next-state trigger.
 */
using UnityEngine;
using System;

public class ACSetHireCooldownBehaviour : StateMachineBehaviour {

	public float durationInMinutes = 0;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		DateTime refreshBarracksTime = new DateTime(TimeUtils.ServerTimeUTC.Ticks);
		refreshBarracksTime = refreshBarracksTime.AddMinutes(durationInMinutes);
		
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
