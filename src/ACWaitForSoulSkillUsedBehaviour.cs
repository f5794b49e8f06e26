/*
 * Animator state that logs an error on entry and does nothing each frame, so it does not advance
 * the animator itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ACWaitForSoulSkillUsedBehaviour : StateMachineBehaviour 
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.LogError("Upgrade required");
    }
	
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

}
