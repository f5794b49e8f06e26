/*
 * On entry it hides the click blocker's button and turns on btnTransparentBlock. Each update
 * checks whether CraftedItemMenu is the top menu; once it is, the transparent block is turned off
 * and the next-state trigger fires.
 */
using UnityEngine;

public class ACWaitForCraftAnimationFinishBehaviour : StateMachineBehaviour 
{

    public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        BNewTutorialManager.Instance.clickBlocker.HideBlockBtn();
        BNewTutorialManager.Instance.btnTransparentBlock.gameObject.SetActive( true );

    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (Menus.Instance.IsMenuOnTop("CraftedItemMenu"))
        {
            BNewTutorialManager.Instance.btnTransparentBlock.gameObject.SetActive( false );
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }
}
