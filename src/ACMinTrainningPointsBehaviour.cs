/*
 * Tops up training points to a minimum and advances.
 */
using UnityEngine;
using Secure;

public class ACMinTrainningPointsBehaviour : StateMachineBehaviour
{
    public int minTP;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (PlayerProfile.Instance.trainingPoints < minTP) {
            // Only the shortfall is added: 40 points against a minTP of 100 adds 60.
            PlayerProfile.Instance.AddTP(minTP - PlayerProfile.Instance.trainingPoints);    
        }

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
