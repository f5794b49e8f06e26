/*
 * Fires the next-state trigger on each update in which waitForScreen is PartyMenu and PartyMenu is
 * the top menu; any other waitForScreen value never triggers.
 */
using UnityEngine;

public class ACWaitForMenuBehaviour : StateMachineBehaviour 
{
	public WaitForScreen waitForScreen;

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if (waitForScreen == WaitForScreen.PartyMenu && Menus.Instance.IsMenuOnTop("PartyMenu"))
        {
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
		
	}
}
