/*
 * Moves the owner to its next target and stores the remaining count in an animator parameter
 * before advancing. A projectile steps its own target list and writes TargetCount. A unit steps
 * the chosen target set and writes TargetSetCount followed by the index.
 */
using UnityEngine;

public class ACNextTargetBehaviour : StateMachineBehaviour
{
    public int targetSetIndex;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        IUnitView unit = ACBehaviourUtil.GetIUnitComponent(animator);

        if (unit == null) {
            BProjectileView projectile = animator.gameObject.GetComponent<BProjectileView>();
            projectile.NextTarget();

            animator.SetInteger("TargetCount", projectile.TargetCount);
        } else {
            // Index 0 gives TargetSetCount0, the parameter ACEndSkillBehaviour polls to end the
            // skill.
            string paramName = "TargetSetCount" + targetSetIndex.ToString();
            unit.NextTarget(targetSetIndex);
            animator.SetInteger(paramName, unit.GetTargetsRemaining(targetSetIndex));
        }
        animator.SetTrigger("NextState");
    }
}
