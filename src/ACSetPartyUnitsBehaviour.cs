/*
 * Animator state that only sets the next-state trigger on entry, so the animator moves on at once.
 */
using UnityEngine;

public class ACSetPartyUnitsBehaviour : StateMachineBehaviour
{
	public Party party;
	public GameMode gameMode;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}

}
