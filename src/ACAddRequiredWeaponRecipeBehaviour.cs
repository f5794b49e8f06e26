/*
 * Advances the animator to its next state as soon as this state is entered, and does nothing else.
 */
using UnityEngine;

public class ACAddRequiredWeaponRecipeBehaviour : StateMachineBehaviour {
    public WeaponCode weaponCode;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
