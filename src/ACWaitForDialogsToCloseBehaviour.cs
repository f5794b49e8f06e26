/*
 * On entry, if the click blocker is active it hides the blocker's button. Each update waits for
 * Menus to report that the tutorial can show. It then re-shows the blocker button when it had been
 * hidden and fires the next-state trigger.
 */
using UnityEngine;

public class ACWaitForDialogsToCloseBehaviour : StateMachineBehaviour {


    /// <summary>
    /// Whether the click blocker object was active in the hierarchy at entry; it decides both the
    /// hiding and the restoring.
    /// </summary>
    private bool prevBlockState;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        prevBlockState = BNewTutorialManager.Instance.clickBlocker.gameObject.activeInHierarchy;

        if (prevBlockState)
        {
            BNewTutorialManager.Instance.clickBlocker.HideBlockBtn();
        }
    }

    public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if( Menus.Instance.CanShowTutorial() )
        {
            if (prevBlockState)
            {
                BNewTutorialManager.Instance.clickBlocker.ShowBlockBtn();
            }
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        } 
    }


	
}
