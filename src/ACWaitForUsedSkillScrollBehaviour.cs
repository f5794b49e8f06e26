/*
 * Advances once the total quantity across the player's skill scrolls differs from the total
 * recorded at state entry, whether it rose or fell. GetCount sums the quantity of every scroll,
 * and an empty list gives zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ACWaitForUsedSkillScrollBehaviour : StateMachineBehaviour {

    int initSkillScrolls;

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (initSkillScrolls != GetCount()) {
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }

    int GetCount() {
        int sum = 0;
        foreach (SkillScroll scroll in Secure.PlayerProfile.Instance.skillScrolls) {
            sum += scroll.quantity;
        }
        return sum;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        initSkillScrolls = GetCount();
    }
}
