using UnityEngine;

/// <summary>
/// Advances the animator to its next state as soon as this state is entered, and does nothing else.
/// </summary>
public class ACMinLordLevelBehaviour : StateMachineBehaviour {
    public int minLordLevel;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
