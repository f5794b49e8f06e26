/*
 * Fires a named trigger on the main camera's own Animator, then advances this animator in the same
 * frame, so the camera animation plays alongside later states.
 */
using UnityEngine;

public class ACCameraPlayAnimationBehaviour : StateMachineBehaviour
{
    public string animationTriggerName;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Animator cameraAnimator = Camera.main.GetComponent<Animator>();
        cameraAnimator.SetTrigger(animationTriggerName);

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
