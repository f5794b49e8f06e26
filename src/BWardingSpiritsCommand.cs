/*
 * Repeats every turn without a count limit and, every period turns, raises the target's resistance
 * to seven damage types. The total added is capped at maxResPercent and tracked in
 * appliedResPercent. Undo only logs an error, so these raises are not reversed by it.
 */
using UnityEngine;

public class BWardingSpiritsCommand : BRepeatTurnsCommand
{

	public float increasePercent;
	public int period;
	public float maxResPercent;
	/// <summary>
	/// Running total already added to each damage type, never above maxResPercent.
	/// </summary>
	public float appliedResPercent;

	public BWardingSpiritsCommand ()
	{
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BWardingSpiritsCommand c = new BWardingSpiritsCommand();
		CloneInto (c, cloneCombat);
		c.increasePercent = increasePercent;
		c.period = period;
		c.maxResPercent = maxResPercent;
		c.appliedResPercent = appliedResPercent;
		return c;
	}
	
	public void Init(float increasePercent, int period, float maxResPercent, BSkillModel skill)
	{
		this.increasePercent = increasePercent;
		this.period = period;
		this.maxResPercent = maxResPercent;
		// A repeat count of -1 means NextTurn never removes the command by count, and no effect
		// definition is used.
		RepeatInit (-1, skill, null, 1);
	}
	
	private float AddResBonus(BUnitModel target, DamageType damageType)
	{
		float inc = appliedResPercent;
		if (inc >= this.maxResPercent)
		{
			return 0.0f;
		}
		else if ((inc + increasePercent) > this.maxResPercent)
		{
			var rem = this.maxResPercent - inc;
			target.stats.resistance.AddRes(damageType, rem);
			return rem;
		}
		else
		{
			target.stats.resistance.AddRes(damageType, increasePercent);
			return increasePercent;
		}
	}
	
	/// <summary>
	/// Returns the next increase without changing any stat: with an increase of 0.1 and a maximum
	/// of 0.25 it gives 0.1, 0.1, then 0.05, then 0.
	/// </summary>
	private float GetResBonus()
	{
		float inc = appliedResPercent;
		if (inc >= this.maxResPercent)
		{
			return 0.0f;
		}
		else if ((inc + increasePercent) > this.maxResPercent)
		{
			var rem = this.maxResPercent - inc;
			return rem;
		}
		else
		{
			return increasePercent;
		}
	}

	public override void OnTurnApply(BUnitModel target)
	{
		// readIndex is not yet advanced for this turn, so with a period of 3 the raise happens
		// when it is 3, 6 and so on; 0 is skipped, and the period must not be zero.
		if ((readIndex != 0) && ((readIndex % period) == 0))
		{
			float totalIncrease = GetResBonus();
			// Once the cap is reached nothing is added and no trigger fires.
			if (totalIncrease == 0.0f)
			{
				return;
			}

            var r = target.stats.resistance;
            r.AddRes(DamageType.Lightning, totalIncrease);
			r.AddRes(DamageType.Fire, totalIncrease);
			r.AddRes(DamageType.Cold, totalIncrease);
			r.AddRes(DamageType.Poison, totalIncrease);
			r.AddRes(DamageType.Light, totalIncrease);
			r.AddRes(DamageType.Shadow, totalIncrease);
			r.AddRes(DamageType.Physical, totalIncrease);
			
			// Adds the capped amount, not increasePercent, so the total stops exactly at the
			// maximum.
			appliedResPercent += totalIncrease;
			target.TriggerProcessCommand(this);
			target.CombatModel.DebugCmdMessage(this, target, "Inc res" + increasePercent.ToString("0%"), true);
		}
	}
	
	public override void Undo(BUnitModel target)
	{
		UnityEngine.Debug.LogError("Undo not supported");
	}

	public override bool IsBuff { get { return true; } }
	public override CommandBuffType BuffType { get { return CommandBuffType.Defense; } }
}
