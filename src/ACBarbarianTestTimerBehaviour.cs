/*
 * Computes a time offset from the server clock, saves the profile and advances the animator.
 */
using UnityEngine;
using System;
using Secure;

public class ACBarbarianTestTimerBehaviour : StateMachineBehaviour
{
    public int countdown = 0;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        DateTime newDate = TimeUtils.ServerTimeUTC;
        // With countdown 60 the offset is -1800 + 60 = -1740 seconds, so newDate falls 29 minutes
        // before server time.
        newDate = newDate.AddSeconds(-1800 + countdown);
        PlayerProfile.Instance.Save(false);
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
