/*
 * Tops up gold to a minimum and advances.
 */
using UnityEngine;
using Secure;

public class ACMinGoldBehaviour : StateMachineBehaviour
{
    public int minGold;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (PlayerProfile.Instance.gold < minGold) {
            // With 320 gold and a minGold of 500, 180 is added. The profile is saved only when
            // gold was added.
            PlayerProfile.Instance.AddGold(minGold - PlayerProfile.Instance.gold);
            PlayerProfile.Instance.Save(false);
        }

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
