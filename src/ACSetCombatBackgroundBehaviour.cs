/*
 * Animator state that only logs an error on entry; it sets nothing and does not fire the
 * next-state trigger.
 */
using UnityEngine;

public class ACSetCombatBackgroundBehaviour : StateMachineBehaviour
{
	public BackgroundType background;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Debug.LogError("Upgrade required");
	}
}
