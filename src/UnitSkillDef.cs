/*
 * Pairs a skill asset with its animator controller and decides whether the skill can be applied to
 * a base unit. Passive skills always can; any other skill can only if each animation clip that the
 * base unit does not ignore has at least one valid override clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnitSkillDef
{
	public SkillAsset skillAsset;
	public RuntimeAnimatorController skillAC;

	public bool CanOverrideSkill(UnitAsset baseUnitAsset)
	{
		if(skillAsset.skillType == SkillType.Passive)
			return true;

		RuntimeAnimatorController ac = skillAC;
		// A controller with no clips passes, since the loop then never returns false.
		foreach(AnimationClip clip in ac.animationClips)
		{
			if(baseUnitAsset.IsIgnoredClipOverride(clip))
			{
				continue;
			}

			List<AnimationClip> validClips = baseUnitAsset.GetValidOverrideClips(clip);
			if(validClips.Count == 0)
				return false;
		}
		return true;
	}

	public RuntimeAnimatorController LoadAnimatorController(UnitAsset unit)
	{
		return skillAC;
	}
}
