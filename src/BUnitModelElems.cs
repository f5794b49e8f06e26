/*
 * Holds per-unit combat stat records: elemental resistances, damage reflection, bonus damage, a
 * low-HP damage increase, a per-attacker damage increase and damage-type counters. Every float
 * property setter passes its value through PvpSyncUtil.FixFloat, so anything written through the
 * properties is stored in the form that method returns. Each record can be copied with a Clone
 * that builds a fresh instance field by field. BUnitModelStatsRes routes both AddRes overloads
 * through GetRes and SetRes for each type that DamageTypeUtil expands the requested one into.
 */
using System.Collections.Generic;

public class BUnitModelStatsRes {
	/// <summary>
	/// Backing fields are public and start at 0; writing them directly skips the FixFloat step that
	/// the properties apply.
	/// </summary>
	public float _physical = 0;
	public float _lightning = 0;
	public float _fire = 0;
	public float _cold = 0;
	public float _poison = 0;
	public float _light = 0;
	public float _shadow = 0;
	public float _stun = 0;

	public BUnitModelStatsRes() {
	}

	public float physical {
		get { return _physical; } 
		set { _physical = PvpSyncUtil.FixFloat (value); }
	}

	public float lightning {
		get { return _lightning; }
		set { _lightning = PvpSyncUtil.FixFloat (value); }
	}

	public float fire {
		get { return _fire; }
		set { _fire = PvpSyncUtil.FixFloat (value); }
	}

	public float cold {
		get { return _cold; }
		set { _cold = PvpSyncUtil.FixFloat (value); }
	}

	public float poison {
		get { return _poison; }
		set { _poison = PvpSyncUtil.FixFloat (value); }
	}

	public float light {
		get { return _light; }
		set { _light = PvpSyncUtil.FixFloat (value); }
	}

	public float shadow {
		get { return _shadow; }
		set { _shadow = PvpSyncUtil.FixFloat (value); }
	}

	public float stun {
		get { return _stun; }
		set { _stun = PvpSyncUtil.FixFloat (value); }
	}

	/// <summary>
	/// Reads the resistance for one damage type. TrueDamage has no stored field and reads as 0. Any
	/// unlisted value logs an error and also returns 0, so a caller sees the same result as zero
	/// resistance.
	/// </summary>
	public float GetRes(DamageType resType) {
		switch(resType) {
		case DamageType.Physical:
			return physical;
		case DamageType.Lightning:
			return lightning;
		case DamageType.Fire:
			return fire;
		case DamageType.Cold:
			return cold;
		case DamageType.Poison:
			return poison;
		case DamageType.Light:
			return light;
		case DamageType.Shadow:
			return shadow;
		case DamageType.Stun:
			return stun;
		case DamageType.TrueDamage:
			return 0;
		default:
			UnityEngine.Debug.LogError("Invalid Res type " + resType);
			return 0;
		}
	}

	/// <summary>
	/// Writes through the properties so FixFloat applies. TrueDamage and unlisted types log an
	/// error and change nothing.
	/// </summary>
	private void SetRes(DamageType resType, float value) {
		switch(resType) {
		case DamageType.Physical:
			physical = value;
			break;
		case DamageType.Lightning:
			lightning = value;
			break;
		case DamageType.Fire:
			fire = value;
			break;
		case DamageType.Cold:
			cold = value;
			break;
		case DamageType.Poison:
			poison = value;
			break;
		case DamageType.Light:
			light = value;
			break;
		case DamageType.Shadow:
			shadow = value;
			break;
		case DamageType.Stun:
			stun = value;
			break;
		default:
			UnityEngine.Debug.LogError("Invalid type " + resType);
			break;
		}
	}

	/// <summary>
	/// Adds resIncrease to each type that DamageTypeUtil.GetDamageTypes returns for resType,
	/// reading and writing each one through GetRes and SetRes. A negative increase lowers the
	/// value, and nothing bounds the result.
	/// </summary>
	public void AddRes(DamageType resType, float resIncrease) {
		DamageType[] ts = DamageTypeUtil.GetDamageTypes(resType);
		foreach(DamageType t in ts) {
			SetRes(t, GetRes(t) + resIncrease);
		}	
	}
	
	/// <summary>
	/// Works like the two-argument overload but clamps only from above. Example: current 0.6 plus
	/// increase 0.3 gives 0.9, which is stored as 0.75 when resCap is 0.75. A value already above
	/// the cap is pulled down to it even when the increase is zero or negative.
	/// </summary>
	public void AddRes(DamageType resType, float resIncrease, float resCap) {
		DamageType[] ts = DamageTypeUtil.GetDamageTypes(resType);
		foreach(DamageType t in ts) {
			float res = GetRes(t) + resIncrease;
			if(res > resCap) res = resCap;
			SetRes(t, res);
		}	
	}
	
	/// <summary>
	/// Copies through the setters, so each value passes FixFloat again on its way into the new
	/// instance.
	/// </summary>
	public BUnitModelStatsRes Clone() {
		return new BUnitModelStatsRes() {
			physical = this.physical,
			lightning = this.lightning,
			fire = this.fire,
			cold = this.cold,
			poison = this.poison,
			light = this.light,
			shadow = this.shadow,
			stun = this.stun
		};
	}
}

public class BIncreaseAttackDamageForTarget {
	public BUnitModel attacker;
	public float _increaseDamagePercent = 0;

	public BIncreaseAttackDamageForTarget(){}
	public float increaseDamagePercent {
		get { return _increaseDamagePercent; }
		set { _increaseDamagePercent = PvpSyncUtil.FixFloat(value); }
	}

	/// <summary>
	/// The attacker is not kept as the same reference. It is translated by
	/// cloneCombat.GetConvertUnit so that the copy refers to the unit returned for that combat.
	/// </summary>
	public BIncreaseAttackDamageForTarget Clone(BCombatModel cloneCombat) {
		return new BIncreaseAttackDamageForTarget() {
			attacker = cloneCombat.GetConvertUnit(attacker),
			increaseDamagePercent = this.increaseDamagePercent
		};
	}
}

public class BUnitModelStatsReflect {
	public bool isPercent = false;
	public DamageType damageType;
	public float _amount = 0;
	public BUnitModelStatsReflect() {
	}

	public float amount {
		get { return _amount; } 
		set { _amount = PvpSyncUtil.FixFloat (value); }
	}

	/// <summary>
	/// Sets all three fields at once, and amount goes through its property so FixFloat applies.
	/// </summary>
	public void Init(bool isPercent, DamageType damageType, float amount) {
		this.isPercent = isPercent;
		this.damageType = damageType;
		this.amount = amount;
	}

	public BUnitModelStatsReflect Clone() {
		return new BUnitModelStatsReflect() {
			isPercent = this.isPercent,
			damageType = this.damageType,
			amount = this.amount
		};
	}
}

public class BUnitModelStatsBonusDamage {
	public bool isPercent = false;
	public DamageType damageType;
	public float _amount = 0;
	public BUnitModelStatsBonusDamage() {
	}

	public float amount {
		get { return _amount; } 
		set { _amount = PvpSyncUtil.FixFloat (value); }
	}

	public void Init(bool isPercent, DamageType damageType, float amount) {
		this.isPercent = isPercent;
		this.damageType = damageType;
		this.amount = amount;
	}

	/// <summary>
	/// In percent mode, baseValue is multiplied by amount, so amount works as a fraction: baseValue
	/// 200 with amount 0.25 gives 50. In flat mode, baseValue is ignored and amount is returned as
	/// is.
	/// </summary>
	public float CalcAmount(float baseValue) {
		return isPercent ? baseValue * amount : amount;
	}

	public BUnitModelStatsBonusDamage Clone() {
		return new BUnitModelStatsBonusDamage() {
			isPercent = this.isPercent,
			damageType = this.damageType,
			amount = this.amount
		};
	}
}

public class BUnitModelStatsIncreaseDamageIfTargetHpLessThan {
	public float _targetHPLessThan = 0;
	public float _increaseDamagePercent = 0;

	public BUnitModelStatsIncreaseDamageIfTargetHpLessThan() {
	}

	public float targetHPLessThan {
		get { return _targetHPLessThan; } 
		set { _targetHPLessThan = PvpSyncUtil.FixFloat (value); }
	}

	public float increaseDamagePercent {
		get { return _increaseDamagePercent; } 
		set { _increaseDamagePercent = PvpSyncUtil.FixFloat (value); }
	}

	public BUnitModelStatsIncreaseDamageIfTargetHpLessThan Clone() {
		return new BUnitModelStatsIncreaseDamageIfTargetHpLessThan() {
			targetHPLessThan = this.targetHPLessThan,
			increaseDamagePercent = this.increaseDamagePercent
		};
	}
}

public class BUnitModelDamageTypeCounter {
	public int minDamage = 0;
	public int maxDamage = 0;
	public DamageType counterDamageType;
	public List<DamageType> conditionDamageTypes = new List<DamageType>();

	public BUnitModelDamageTypeCounter() {
	}

	public BUnitModelDamageTypeCounter Clone() {
		BUnitModelDamageTypeCounter model = new BUnitModelDamageTypeCounter();
		// A new list is filled with the source's entries, so adding or removing conditions on one
		// instance leaves the other unchanged.
		model.conditionDamageTypes = new List<DamageType>();
		model.conditionDamageTypes.AddRange(this.conditionDamageTypes);
		model.minDamage = this.minDamage;
		model.maxDamage = this.maxDamage;
		model.counterDamageType = this.counterDamageType;
		return model;
	}
}

/// <summary>
/// Holds a plain pairing of a damage type and an integer damage, with no Clone and no FixFloat
/// step.
/// </summary>
public class BCounterDamage {
	public DamageType damageType;
	public int damage = 0;

	public BCounterDamage() {
	}
}
