/*
 * Shows or hides the tutorial click blocker according to enable, then fires the next-state trigger
 * on the first update so the tutorial moves straight on.
 */
using UnityEngine;
using UnityEngine.Assertions;

    public class ACEnableClickBlockerBehaviour : StateMachineBehaviour
    {
        public bool enable = true;
        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if(enable)
            {
                BNewTutorialManager.Instance.clickBlocker.ShowBlockBtn();
            }else{
                BNewTutorialManager.Instance.clickBlocker.HideBlockBtn();
            }
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }
