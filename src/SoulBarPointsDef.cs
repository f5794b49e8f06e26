/*
 * Soul bar rates for combat: flat points per event, plus attack and damage points scaled by the
 * fraction of max HP removed.
 */
using System;

[System.Serializable]
public class SoulBarPointsDef
{
	public int attackPoints;
	public float attackHealthRemovedPercent;
	public int damagedPoints;
	public float damagedHealthRemovedPercent;
	public float usedSkillPoints;
	public int enemyDiesPoints;
    public int heroDiesPoints;
	public float pointsPerSecond;

	public String DataboundName { get { return String.Empty; } }
	
	public SoulBarPointsDef()
	{
	}
	
	/// <summary>
	/// Points grow linearly with each attackHealthRemovedPercent step. 30 damage against 200 max HP
	/// is 0.15, which with a step of 0.05 and 2 points gives 6.
	/// </summary>
	public float GetAttackPoints(int damage, int maxHp)
	{
		float removedPercent = ((float)damage / ((float)maxHp));
		float roundPercents = removedPercent / attackHealthRemovedPercent;
		return roundPercents * attackPoints;
	}

	public float GetDamagedPoints(int damage, int maxHp)
	{
		float removedPercent = ((float)damage / ((float)maxHp));
		float roundPercents = removedPercent / damagedHealthRemovedPercent;
		return roundPercents * damagedPoints;
	}
}
