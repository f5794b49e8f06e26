/*
 * Tops up artisan points to a minimum, then advances.
 */
using UnityEngine;
using Secure;

public class ACMinArtisanPointsBehaviour : StateMachineBehaviour
{
    public int minArtisanPoints;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (PlayerProfile.Instance.artisanPoints < minArtisanPoints) {
            // Adds only the shortfall: with 30 points and a minimum of 50, 20 are added. At or
            // above the minimum, nothing changes.
            PlayerProfile.Instance.AddArtisanPoints(minArtisanPoints - PlayerProfile.Instance.artisanPoints);
        }

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
