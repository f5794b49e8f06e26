/*
 * Makes sure the player holds at least one standard scroll for each listed skill, then moves the
 * animator on.
 */
using UnityEngine;
using Secure;

public class ACAddRequiredSkillScrollsBehaviour : StateMachineBehaviour {
    public System.Collections.Generic.List<SkillCode> skillScrolls;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        foreach(SkillCode code in skillScrolls) {
            SkillScroll skillScroll = PlayerProfile.Instance.GetSkillScroll(code, SkillScrollType.Standard);
            // An add happens only when the count is below one, so scrolls the player already owns
            // keep their current quantity.
            if (skillScroll.quantity < 1) {
                PlayerProfile.Instance.AddSkillScroll(code, SkillScrollType.Standard);
            }
        }

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
