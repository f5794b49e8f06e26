/*
 * Logs Animator callbacks and sets the next-state trigger whenever the state machine is entered,
 * so it advances.
 */
using UnityEngine;

public class ACTestLog : StateMachineBehaviour
{
	override public void OnStateMachineEnter (Animator animator, int stateMachinePathHash)
	{
		Debug.Log("ACTestLog OnStateMachineEnter");

		// The trigger stays set until a transition consumes it.
		animator.SetTrigger (BUnitAnimationHashID.nextStateTrigger);
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Debug.Log("ACTestLog OnStateEnter");
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Debug.Log("ACTestLog OnStateUpdate");
	}
}
