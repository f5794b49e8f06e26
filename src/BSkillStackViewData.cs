/*
 * Pairs a skill application with its activation time. IsEqual treats two entries as the same when
 * their skill code and owner match and their times differ by less than 5.
 */
using UnityEngine;

public class BSkillStackViewData
{
	public float activateTime;
	public BApplySkillModel skill;

	public BSkillStackViewData(BApplySkillModel skill, float activateTime)
	{
		this.skill = skill;
		this.activateTime = activateTime;
	}

	public bool IsEqual( BSkillStackViewData rhs )
	{
		float timeDiff = Mathf.Abs(this.activateTime - rhs.activateTime);
		return this.skill.skillCode == rhs.skill.skillCode && this.skill.owner == rhs.skill.owner && timeDiff < 5.0f;
	}
}
