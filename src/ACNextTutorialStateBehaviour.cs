/*
 * Saves the player profile without changing anything itself, then advances the animator to its
 * next state.
 */
using UnityEngine;
using Secure;

public class ACNextTutorialStateBehaviour : StateMachineBehaviour
{
    public int nextState;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerProfile.Instance.Save(false);
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
