/*
 * Tutorial animator state that saves the player profile on entry and then advances to the next
 * state straight away.
 */
using UnityEngine;

public class ACSaveProfileBehaviour : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Secure.PlayerProfile.Instance.Save(false);
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
