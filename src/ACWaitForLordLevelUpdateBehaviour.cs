/*
 * Tutorial animator step that waits until the profile's lord level differs from its value on
 * entry, or about two seconds have passed, then fires the next-state trigger.
 */
using UnityEngine;

public class ACWaitForLordLevelUpdateBehaviour : StateMachineBehaviour
{
	int origLordLevel;
	float timeout;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		timeout = 2f;
		origLordLevel = Secure.PlayerProfile.Instance.lordLevel;
	}
	
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Once either condition holds, the trigger is set again on every later update for as long
		// as the state lasts.
		if (origLordLevel != Secure.PlayerProfile.Instance.lordLevel || timeout < 0f)
		{
			animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
		}
		else
		{
			timeout -= Time.deltaTime;
		}
	}
}
