/*
 * Tutorial animator step that stores the configured team list on the session data as the tutorial
 * party, then advances to the next state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ACSetPartyBehaviour : StateMachineBehaviour
{
	public List<TeamMemberDef> tutorialParty;


	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		SessionData.Instance.tutorialParty = tutorialParty;

		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
