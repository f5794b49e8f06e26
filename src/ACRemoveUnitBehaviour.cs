/*
 * Removes a hero from the player's profile if the player owns it, then advances. A missing hero is
 * skipped, and nothing is saved here.
 */
using UnityEngine;
using Secure;

public class ACRemoveUnitBehaviour : StateMachineBehaviour
{
    public UnitCode unitCode;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Hero hero = PlayerProfile.Instance.GetHero(unitCode);
        if (hero != null) {
            PlayerProfile.Instance.heroes.Remove(hero);    
        }

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
