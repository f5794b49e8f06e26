/*
 * Sets the top bar's food, gold, platinum and shop buttons to one interactable value when the
 * state is entered, then advances the tutorial at once.
 */
using UnityEngine;

using UnityEngine.Assertions;

    public class ACEnableTopBarButtonsBehaviour : StateMachineBehaviour
    {
        public bool shopInteractableOverride = false;
        public bool interactable = true;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var topbar = Menus.Instance.topBar;
            topbar.addFoodBtn.interactable = interactable;
            topbar.addGoldBtn.interactable = interactable;
            topbar.addPlatBtn.interactable = interactable;
            // Because this is an OR, the override can only make the shop button usable when the
            // others are switched off; it never disables it.
            topbar.shopBtn.interactable = interactable || shopInteractableOverride;
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }

        
    }
