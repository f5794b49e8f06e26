/*
 * Pools floating hit-text objects and places them above combat units, stacking successive texts
 * for the same unit downward. Each actor gets a BHitTextFloatTimer holding a running yOffest,
 * which BHitTextFloat.Display lowers by each text's height, and a one-second countdown that Update
 * runs. When the countdown passes below zero the offset returns to zero, so the next burst starts
 * at the top again. The typed Display methods pick a theme type and message and lead into
 * DisplayText, which takes a free pooled item and passes it the timer and theme. Start must run
 * first to create the lists, or GetHitTextTimer returns null and display calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-actor stacking state shared between the manager and the displayed items; countdownTimer is
/// in seconds.
/// </summary>
public class BHitTextFloatTimer
{
	public MonoBehaviour actor;
	public float yOffest;
	public float countdownTimer;

	public BHitTextFloatTimer()
	{
	}

	public void ResetTimer()
	{
		countdownTimer = 1f;
	}
}

[System.Serializable]
public class BFloatingHitTextTheme
{
	public HitTextFloatType type;
	public bool showLargeNumber;
	public Color numberColor;
	public Color damageTypeColor;
}

public class BHitTextFloatManagerView : MonoBehaviour
{

	/// <summary>
	/// a list containing all the control theme hit text types
	/// </summary>
	public List<BFloatingHitTextTheme> theme;

	/// <summary>
	/// This list stays null until Start, and GetHitTextTimer checks for that so displays requested
	/// earlier are dropped.
	/// </summary>
	List<BHitTextFloatTimer> hitTextTimers = null;

	/// <summary>
	/// Instance of a hit text floating
	/// </summary>
	public BHitTextFloat hitTextPrefab;

	public int poolSize;

	/// <summary>
	/// Pool of pre-populated hit text floating items
	/// </summary>
	List<BHitTextFloat> pool;

	public Camera hitTextCamera;

	public BGameControllerView gameControllerView;

	float hitPadding = 0f;

	/// <summary>
	/// Gets the theme by type.
	/// </summary>
	/// <returns>The theme.</returns>
	/// <param name="type">Type.</param>
	BFloatingHitTextTheme GetTheme(HitTextFloatType type)
	{
		// Returns the first theme whose type matches, or null when none is configured.
		foreach(BFloatingHitTextTheme t in theme)
		{
			if(t.type == type)
			{
				return t;
			}
		}

		return null;
	}

	public void Awake()
	{
		gameControllerView = GameObject.FindObjectOfType<BGameControllerView>();
	}

	public void StartNextTurn()
	{
		// Clears every actor's countdown and stack so texts in the new turn start from the base
		// position.
		foreach(BHitTextFloatTimer hitTextTimer in this.hitTextTimers)
		{
			hitTextTimer.countdownTimer = 0;
			hitTextTimer.yOffest = 0;
		}
	}

	// Use this for initialization
	void Start ()
	{
		pool = new List<BHitTextFloat>();
		hitTextTimers = new List<BHitTextFloatTimer>();
		ResizePool(poolSize);
	}

	/// <summary>
	/// Resize the pool and seed each with a item
	/// </summary>
	/// <param name="newSize">New size.</param>
	void ResizePool(int newSize)
	{
		// The pool only grows; a smaller newSize is recorded but no items are removed. Each new
		// item is parented under this object and given a reference back to the manager.
		poolSize = newSize;
		while(pool.Count < newSize)
		{
			BHitTextFloat thisHitText = GameObject.Instantiate(hitTextPrefab);			
			Transform thisHitTextTrans = thisHitText.transform;
			thisHitTextTrans.SetParent(transform);
			thisHitTextTrans.localScale = Vector3.one;

			thisHitText.manager = this;
			pool.Add(thisHitText);
		}
	}

	BHitTextFloat FixScale(BHitTextFloat src)
	{
		// When the controlled side is not the left, the x scale is forced negative to mirror the
		// item; otherwise its scale is left as it is.
		if(gameControllerView.controlLeftSide == false)
		{
			Vector3 scale = src.gameObject.transform.localScale;
			scale.x = -Mathf.Abs(scale.x);
			src.gameObject.transform.localScale = scale;
		}

		return src;
	}

	/// <summary>
	/// Gets the next available pool item or creates a new pool item and returns that.
	/// </summary>
	/// <returns>The pooled item.</returns>
	BHitTextFloat GetPooledItem()
	{
		foreach(BHitTextFloat thisHitText in pool)
		{
			// An inactive item is free, because BHitTextFloat deactivates itself when its float
			// completes. When none is free the pool grows by one and the new last item is used.
			if(thisHitText.gameObject.activeInHierarchy == false)
			{
				return FixScale(thisHitText);
			}
		}

		ResizePool(this.poolSize + 1);
		return FixScale(pool[pool.Count - 1]);
	}
	
	// Update is called once per frame
	void Update ()
	{
		foreach(BHitTextFloatTimer hitTextTimer in hitTextTimers)
		{
			// Only running countdowns tick. The offset is reset once when a countdown drops below
			// zero, for example one second after the last text for that actor.
			if(hitTextTimer.countdownTimer > 0)
			{
				hitTextTimer.countdownTimer -= Time.deltaTime;
				if(hitTextTimer.countdownTimer < 0)
				{
					hitTextTimer.yOffest = 0;
				}
			}
		}
	}

	int GetHitTextTimerIndex(MonoBehaviour actor)
	{
		for(int t = 0; t < this.hitTextTimers.Count; t++)
		{
			if(this.hitTextTimers[t].actor == actor)
			{
				return t;
			}
		}

		return -1;
	}

	BHitTextFloatTimer GetHitTextTimer(MonoBehaviour actor)
	{
		if(this.hitTextTimers == null)
		{
			return null;
		}

		// Looks up the actor by reference; if there is no match, registers a new timer with offset
		// 0 and a full countdown.
		for(int t = 0; t < this.hitTextTimers.Count; t++)
		{
			if(this.hitTextTimers[t].actor == actor)
			{
				return this.hitTextTimers[t];
			}
		}

		//else not found, make new
		BHitTextFloatTimer newHitTextTimer = new BHitTextFloatTimer();
		newHitTextTimer.actor = actor;
		newHitTextTimer.yOffest = 0;
		newHitTextTimer.ResetTimer();

		this.hitTextTimers.Add(newHitTextTimer);

		return newHitTextTimer;
	}

	public void RemoveActor(BUnitView actor)
	{
		// Drops the actor's stacking state, so a later display for it creates a fresh timer.
		int index = GetHitTextTimerIndex(actor);
		if(index >= 0)
		{
			this.hitTextTimers.RemoveAt(index);
		}
	}

	public void DisplaySkill(BUnitView actor, string msg)
	{
		BHitTextFloatTimer hitTextTimer = GetHitTextTimer(actor);
		if(hitTextTimer == null)
		{
			return;
		}

		// Restarting the countdown keeps the stack growing while texts keep arriving.
		hitTextTimer.ResetTimer();

		var hitText = GetPooledItem();

		// Skill text is placed from the manager's own position, shifted by the main camera's x and
		// the team's offset rather than taken from the unit's body. It sits one unit up plus the
		// current stack offset.
		Vector3 pos = transform.position;
		pos.x += Camera.main.transform.position.x;

		pos = pos + actor.teamView.OffsetPos;
		pos.y += 1f + hitTextTimer.yOffest;
		hitText.Display(hitTextTimer, HitTextFloatType.UseSkill, pos, msg, DamageType.None, false, false, false, GetTheme(HitTextFloatType.UseSkill));
		// This lowers the offset by the text's height again, on top of what Display already
		// subtracted.
		hitTextTimer.yOffest -= hitText.height;
	}

	public void DisplayBuff(BUnitView actor, string msg)
	{
		DisplayText(HitTextFloatType.Buff, actor, false, msg);
	}

	public void DisplayDebuff(BUnitView actor, string msg)
	{
		DisplayText(HitTextFloatType.DeBuff, actor, false, msg);
	}

	public void DisplayText(HitTextFloatType type, BUnitView actor, bool isSub, string msg)
	{
		DisplayText(type, actor, msg, DamageType.None, false, false, isSub);
	}

	public void DisplayText(HitTextFloatType type, BUnitView actor, string msg, DamageType damageType, bool isCrit, bool isResist, bool isSub, float yOffset = 0)
	{
		BHitTextFloatTimer hitTextTimer = GetHitTextTimer(actor);
		if(hitTextTimer == null)
		{
			return;
		}

		hitTextTimer.ResetTimer();

		var hitText = GetPooledItem();

		Vector3 pos = actor.armature.transform.position;
		// Other texts start at the top of the unit's bounds plus the optional extra yOffset.
		pos.y += actor.unitAsset.bounds.height + yOffset;

		hitText.Display(hitTextTimer, type, pos, msg, damageType, isCrit, isResist, isSub, GetTheme(type));
	}

	public void DisplayAttacked(BUnitView unit, DamageType damageType, int damage, bool isCrit, bool highResistance, bool isBonusDamage)
	{
		string pre = isBonusDamage ? "+" : string.Empty;

		//vertical offset base on damage, important for mage
		float inc = unit.unitAsset.bounds.height * 0.5f;
		// Bonus damage is shown as a smaller sub number prefixed with '+', and half the unit's
		// bound height is passed as extra lift. A crit bonus hit switches to the sub-crit theme
		// types, for true damage or not.
		HitTextFloatType type = damageType == DamageType.TrueDamage ? 
			HitTextFloatType.TrueDamage : HitTextFloatType.StandardHit;

		if(isCrit && isBonusDamage)
		{
			type = damageType == DamageType.TrueDamage ?
				HitTextFloatType.SubCritTrueDamage : HitTextFloatType.SubCrit;
		}
		// n0 formats with group separators and no decimals, for example 12345 as 12,345 in an
		// English culture.
		DisplayText(type, unit, pre + damage.ToString("n0"), damageType, isCrit, highResistance, isBonusDamage, inc);
	}

	public void DisplayHealed(BUnitView unit, float hp)
	{
		//sometimes actions Heal for 0, Don't display it.
		if(hp > 0)
		{
			DisplayText(HitTextFloatType.Heal, unit, false, string.Format("+{0:n0}", hp));
		}
	}

	public void DisplayDefyDeath(BUnitView unit)
	{
		DisplayText(HitTextFloatType.DefyDeath, unit, false, Localization.Instance.GetText("Combat.Info.DefyDeath", null));
	}
	
	public void DisplayMajicJar(BUnitView unit)
	{
		// Uses the DefyDeath theme type with the skill's localized name.
		DisplayText(HitTextFloatType.DefyDeath, unit, false, Localization.Instance.GetText("Skill.NecromancerHero_MagicJar.Name", null));
	} 
	
	public void DisplayDodge(BUnitView unit)
	{
		DisplayText(HitTextFloatType.Dodge, unit, false, Localization.Instance.GetText("Combat.Info.Dodge", null));
	}

	public void DisplayDodgeCounter(BUnitView unit)
	{
		DisplayText(HitTextFloatType.Dodge, unit, false, Localization.Instance.GetText("Combat.Info.Dodge", null));
		// Two texts go to the same unit in one call, and the second stacks below the first through
		// the shared timer.
		DisplayText(HitTextFloatType.Counter, unit, false, Localization.Instance.GetText("Combat.Info.Riposte", null));
	}

	public void DisplayCounter(BUnitView unit)
	{
		DisplayText(HitTextFloatType.Counter, unit, false, Localization.Instance.GetText("Combat.Info.Counter", null));
	}
}
