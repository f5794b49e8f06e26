/*
 * Plays a sound effect at full volume and advances.
 */
using UnityEngine;

public class ACPlayAudioBehaviour : StateMachineBehaviour
{
    public AudioEffectType track;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Track values at or below 28 are logged and refused, and the animator is not advanced, so
        // the state machine stays here.
        if ((int)track <= 28) {
            Debug.Log("shouldn't be playing this track: " + track);
            return;
        }
        SoundManager.PlaySFX(track, 1f);
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
