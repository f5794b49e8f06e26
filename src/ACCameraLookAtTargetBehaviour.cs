/*
 * Hands a look-at request, with its start time and duration, to the main camera's effects
 * component. It advances at once and does not wait for the camera move to finish.
 */
using UnityEngine;

public class ACCameraLookAtTargetBehaviour : StateMachineBehaviour
{
    public float startTime;
    public float duration;
    public BCameraLookAt lookAt;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BCameraEffects effects = Camera.main.GetComponent<BCameraEffects>();
        effects.LookAt(lookAt, startTime, duration);

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
