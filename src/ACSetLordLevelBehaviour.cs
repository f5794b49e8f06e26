/*
 * Animator state that only fires the next-state trigger on entry, so the animator moves on
 * straight away.
 */
using UnityEngine;

public class ACSetLordLevelBehaviour : StateMachineBehaviour
{
	public int lordLevel;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
