/*
 * Animator state that only fires the next-state trigger on entry, so the animator advances
 * immediately.
 */
using UnityEngine;

public class ACSetSceneCameFromBehaviour : StateMachineBehaviour
{
	public SceneID sceneID;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
