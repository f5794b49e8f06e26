/*
 * Opens the new-hero-unlocked dialog for the player's Barbarian hero when the state is entered,
 * then fires the next-state trigger without waiting for the dialog to close.
 */
using UnityEngine;

using UnityEngine.Assertions;
using Secure;

    public class ACNewBarbarianAnimationBehaviour : StateMachineBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            
            
                var hero = PlayerProfile.Instance.GetHero(UnitCode.Barbarian);
                Menus.Instance.newHeroUnlockedDialog.Open(hero);
            
            
            
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }

    }
