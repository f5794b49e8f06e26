using UnityEngine;

/// <summary>
/// A particle effect to play when the skill is used.
/// </summary>
[System.Serializable]
public class BattleSkillParticleEffectDef
{
	public BattleEffectType			effectType;
	public float 					startTime;					///< Time after being triggered by skill effect before spawning the particle effect
	public BattleEffectLocation 	location = BattleEffectLocation.Target;	///< Position to start effect at
} //end class
