/*
 * Fires the next-state trigger on every update in which ConfirmDialog is not the top menu,
 * including the first update if none is showing.
 */
using UnityEngine;

public class ACWaitForPurcashedHeroDialogToCloseBehaviour : StateMachineBehaviour 
{

    public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
            if( Menus.Instance.IsMenuOnTop("ConfirmDialog") == false  )
            {
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            }
    }
}
