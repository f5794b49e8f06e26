/*
 * Animator state that only fires the next-state trigger on entry, so the animator moves on at
 * once.
 */
using UnityEngine;

public class ACSetTarvernHeroBehaviour : StateMachineBehaviour
{
	public UnitCode unitCode;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
