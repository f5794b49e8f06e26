using UnityEngine;

/// <summary>
/// Definition for projectiles launched by skills or skill effects
/// </summary>
[System.Serializable]
public class BattleProjectileDef
{
	public BattleEffectTrailType	trailEffect;
	public BattleEffectType			collisionEffect;
	public float 			speed;						///< Speed of the projectile
	public float			startTime;					///< Time after being triggered by skill effect before launching the projectile
	public bool 			randomStartDirection;		///< If true, projectile is fired in a random starting direction. Used for glancing projectiles that curve back to fixed target
	public Vector3 			spawnOffset;				///< Initial position offset
	public Vector3 			spawnRandomOffset;			///< Randomized initial position offset

} //end class
