/*
 * Optionally logs a message on entry. It advances only if the controller declares a NextState
 * trigger, so this state can sit in controllers that lack one.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

public class ACLogBehaviour : StateMachineBehaviour {
    public string msg;
    public bool enabled;

    /// <summary>
    /// This overload takes the AnimatorControllerPlayable from UnityEngine.Experimental.Director
    /// and passes it on to the base.
    /// </summary>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) {
        base.OnStateEnter(animator, stateInfo, layerIndex, controller);
        if (enabled) {
            Debug.Log(msg);
        }
        bool hasNextState = AnimatorUtil.HasParameterOfType(animator, "NextState", AnimatorControllerParameterType.Trigger);
        if (hasNextState) {
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }
}
