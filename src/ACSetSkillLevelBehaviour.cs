/*
 * Tutorial animator step that sets one skill of a profile unit to a fixed level, optionally sets
 * its xp to 15, then advances.
 */
using UnityEngine;


public class ACSetSkillLevelBehaviour : StateMachineBehaviour {

	public UnitCode unitCode;
	public SkillCode skillCode;
	public int skillLevel;
	public bool addExtraXP;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Unit unit = Secure.PlayerProfile.Instance.GetUnit((int)this.unitCode);
		Skill skill = unit.GetSkill(skillCode);
		skill.level = skillLevel;
		if (addExtraXP)
		{
			skill.xp = 15;
		}
	
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
