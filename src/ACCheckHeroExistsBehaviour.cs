/*
 * Gives the player a hero if they don't already own one, then advances.
 */
using UnityEngine;
using System.Collections.Generic;
using Secure;

public class ACCheckHeroExistsBehaviour : StateMachineBehaviour
{
    public UnitCode heroCode;
    public List<SkillCode> extraSkillCodes;
    public int level = 1;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Hero tempHero = PlayerProfile.Instance.GetHero(heroCode);
        // A hero the player already owns is left as it is; only a newly added hero gets the
        // configured level and extra skills.
        if (tempHero == null) {
            Hero hero = PlayerProfile.Instance.AddHero(heroCode, false);
            hero.level = level;
            // Each extra skill is set to level 1 and assigned to the active2 slot, so every listed
            // code targets that same slot.
            foreach(SkillCode skillCode in extraSkillCodes) {
                Skill s = hero.GetSkill(skillCode);
                s.level = 1;
                hero.AssignSkill(AssignedSlot.active2, skillCode);       
            }
        }
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
