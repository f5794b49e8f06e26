/*
 * Does nothing on entry and fires the next-state trigger on each update in which Menus reports
 * that the tutorial can show.
 */
using UnityEngine;

public class ACWaitForMainMenuBehaviour : StateMachineBehaviour 
{

    public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
    }
	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
        if( Menus.Instance.CanShowTutorial() )
		{
			animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
		} 
	}
}
