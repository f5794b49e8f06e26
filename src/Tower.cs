/*
 * Holds a player's defensive tower and the timers around it: units placed on floors, a soul-stone
 * reward that ripens while heroes defend, a pool of attacks that refills over time, the current
 * PvP opponent and the power-score formulas. After loading, Validate must be called with the
 * profile and data asset, because those references are not serialized and several methods read
 * them. Placing or clearing a hero drives the reward timer and its local notification. Update,
 * called repeatedly, turns an expired timer into a pending soul stone and tops up attacks, saving
 * the profile when either changes. Floor contents become AdventureDef stages, one stage per floor
 * that has units.
 */
using System;
using System.Collections.Generic;
using Secure;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using System.Security.Cryptography;
using Renromex.LiNK;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Renromex.Framework.Notifications;

public delegate void TowerResetDelegate();

[Serializable]
public class Tower
{
	/// <summary>
	/// Excluded from both serializers, so these stay null after loading until Validate sets them;
	/// HeroAddedToTower, ClaimReward, GetNextRewardTime and Update depend on them.
	/// </summary>
	[NonSerialized, JsonIgnore] PlayerProfile profile;
	[NonSerialized, JsonIgnore] DataAsset data;

	public List<TowerFloor> floors;
	public TowerPVPData    pvpData;

	public bool timerActive;
	/// <summary>
	/// Defaults to MinValue so that, with no timer running, the first hero placed in the tower may
	/// start a new reward interval.
	/// </summary>
	public DateTime nextRewardTime=DateTime.MinValue;
	/// <summary>
	/// The pending reward: a soul stone for this unit code, or UnitCode.None when nothing is
	/// waiting to be claimed.
	/// </summary>
	public UnitCode defenseSoulStone;

	public ObscuredInt attacksLeft;
	/// <summary>
	/// The moment from which the next refill period is counted; the MaxValue default is replaced by
	/// InitDefault or Validate before use.
	/// </summary>
	public DateTime attacksLeftRefreshTime = DateTime.MaxValue;

	public TowerSessionData towerMatch;
	/// <summary>
	/// Number of paid opponent swaps in the current match; it indexes the cost table in
	/// GetNewOpponentCost and returns to zero in EndTowerMatch.
	/// </summary>
	public ObscuredInt      newOponentPurchases;
	public DateTime         newOponentDateTime = DateTime.MinValue;


	public Tower() {}

	/// <summary>
	/// Sets up a brand-new tower with a full attack pool and one empty floor. AddFloor reads
	/// DataAsset.Instance rather than the data field, so this works before Validate.
	/// </summary>
	public void InitDefault()
	{
		floors = new List<TowerFloor>();
		attacksLeftRefreshTime = TimeUtils.ServerTimeUTC;
		attacksLeft = GetMaxAttacks();
		AddFloor();
	}

	public void Validate(PlayerProfile profile, DataAsset data)
	{
		this.profile = profile;
		this.data = data;

		if (floors == null)
		{
			floors = new List<TowerFloor>();
		}

		if (floors.Count==0) //previous saves might have a zero sized array (empty JSON file before Tower was implemented)
		{
			Debug.Log("Tower: Validate() No floors were assigned in data");
			AddFloor();
		}

		//Backwards compatibility (if for some reason the floor class does not initialze the chars on a certain floor, initialize them here
		foreach (TowerFloor floor in floors)
		{
			floor.Validate();
		}

		if (pvpData == null)
		{
			pvpData = new TowerPVPData();
		}
		pvpData.Validate(profile);

		if (towerMatch == null)
		{
			towerMatch = new TowerSessionData();
			towerMatch.SetNull();
		}

		// A refresh time in the future would hold back refills, and MinValue would make Update
		// grant a huge number of attacks, so both are reset to now.
		if (attacksLeftRefreshTime==DateTime.MinValue || attacksLeftRefreshTime > TimeUtils.ServerTimeUTC)
		{
			attacksLeftRefreshTime=TimeUtils.ServerTimeUTC;
		}

		// Reschedules the soul-stone notification from the loaded timer state.
		RefreshNotification();


	}


    /// <summary>
    /// Fetched from localization on each access, so the text follows the current language.
    /// </summary>
    string NOTIFICATION_STRING
    {
        get
        {
            return Localization.Instance.GetText("Tower.MainDlg.CollectSoulStone");
        }
    }

    /// <summary>
    /// Schedules a notification only while the reward timer is running and still in the future.
    /// </summary>
    void RefreshNotification(bool onClaim = false)
    {
        if (timerActive && (nextRewardTime > TimeUtils.ServerTimeUTC))
        {
            double remainingSeconds = TimeUtils.GetTimeRemainning(nextRewardTime).TotalSeconds;
            // The seconds are cast to int for the helper, so values outside the int range are
            // skipped rather than overflowing.
            if (remainingSeconds > 0 && remainingSeconds < int.MaxValue) 
            {
                Renromex.Framework.Utils.NKDontDestroySingleton<NotificationHelper>.getSingleton().ScheduleNotification("TowerSoulstone", Localization.Instance.GetText("Tower.MainDlg.Notification.Title"), NOTIFICATION_STRING, (int)remainingSeconds, onClaim);
            }
        }
    }

    void CancelNotification()
    {
        Renromex.Framework.Utils.NKDontDestroySingleton<NotificationHelper>.getSingleton().CancelNotification("TowerSoulstone");
    }

    ///////////////////////// FLOORS
    public delegate void FloorAddedEventHandler();
    public event FloorAddedEventHandler FloorAddedEvent;

    public void AddFloor()
    {
        // At the configured maximum this returns without adding anything, and FloorAddedEvent
        // fires only when a floor was really added.
        if (floors.Count >= DataAsset.Instance.def.formulas.gameConstants.maxTowerFloors) return;

        TowerFloor floor = new TowerFloor();
        floor.Validate();
        floors.Add(floor);

        if (FloorAddedEvent!=null)
        {
            FloorAddedEvent.Invoke();
        }
    }

    public bool HasUnits()
    {
        foreach (TowerFloor floor in floors)
        {
            if (floor.GetUnitCount() > 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasMaxFloors()
    {
        return floors.Count >= DataAsset.Instance.def.formulas.gameConstants.maxTowerFloors;
    }

    public int  NumberOfUnlockedFloors()
    {
        return floors.Count;
    }

    /// <summary>
    /// Records the unit's code and uid in the given space and logs the placement. Placing a hero
    /// also advances the quest counter and may start the reward timer.
    /// </summary>
    public void AddUnitToTowerFloorSpace(int floor, int space, Unit unit)
    {
        if (floors.Count > floor)
        {
            floors[floor].AddUnitToSpace(space, unit.unitCode, unit.uid);
            Singleton<AnalyticsManager>.singleton.PlaceDefender(floor, unit.unitType.ToString(), unit.unitAsset.unitCode.ToString(), unit.Level);
        }

        if (unit.unitType==UnitType.Hero)
        {
            profile.quests.HeroPlacedInTower();
            HeroAddedToTower();
        }
    }

    /// <summary>
    /// Clears a space and, if the removed code belongs to one of the player's heroes, lets
    /// HeroRemoveFromTower cancel the notification when no hero is left.
    /// </summary>
    public void ClearTowerFloorSpace(int floor, int space)
    {
        UnitCode removedUnitCode = UnitCode.None;
        if (floors.Count>floor)
        {
            removedUnitCode = floors[floor].ClearFloorSpace( space );
        }

        if (removedUnitCode!=UnitCode.None)
        {
            Hero hero = profile.GetHero(removedUnitCode);
            if (hero!=null)
            {
                HeroRemoveFromTower();
            }
        }
    }

    /// <summary>
    /// A unit matches only when both its code and its uid are equal.
    /// </summary>
    public bool IsDefendingTower(UnitCode unitCode, int uid)
    {
        foreach (TowerFloor floor in floors)
        {
            int unitIndex = floor.IsUnitOnFloor(unitCode, uid);
            if (unitIndex != -1) 
            {
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Clears every space in every floor that holds this unit, not just the first match.
    /// </summary>
    public void RemoveUnitFromTower(UnitCode unitCode, int uid)
    {
        foreach (TowerFloor floor in floors)
        {
            int unitIndex = floor.IsUnitOnFloor( unitCode, uid );
            if (unitIndex != -1)
            {
                floor.ClearFloorSpace( unitIndex );
            }
        }
    }

    /// <summary>
    /// Returns the space index of the first hero on the floor, or -1 if there is none. Heroes are
    /// recognised by the unit definition in DataAsset. Example: empty space 0, a monster in space 1
    /// and a hero in space 2 return 2.
    /// </summary>
    public int IsAHeroOnFloor(int floorIndex)
    {
        TowerFloor floor = floors[floorIndex];
        int unitIndex = 0;
        foreach (TowerFloorUnit unit in floor.floorSpaces)
        {

            if (unit.unitCode==UnitCode.None)
            {
                unitIndex++;
                continue;
            }
            bool isHero = DataAsset.Instance.def.GetUnit(unit.unitCode).unitType == UnitType.Hero;
            if (isHero)
            {
                return unitIndex;
            }
            unitIndex++;
        }

        return -1;
    }

    public Hero GetHeroOnFloor(int floorIndex)
    {
        return floors[floorIndex].GetHero();
    }

    /// <summary>
    /// Turns the player's own floors into an adventure so the tower can be fought locally, using
    /// the same space-to-position layout as CreateMultiplayerTowerAdventure.
    /// </summary>
    public AdventureDef CreateTestTowerAdventure(DataAsset dataAsset)
    {
		AdventureDef adventure = new AdventureDef();
		adventure.Init();
		adventure.backgroundType = BackgroundType.Tower;

		// Find team member spots.
		#region FIND_SPOTS
		Vector2[] spots =  new Vector2[]{
			new Vector2(0, 2),
			new Vector2(0, 1),
			new Vector2(0, 0),
			new Vector2(1, 2),
			new Vector2(1, 1),
			new Vector2(1, 0)
		};
		#endregion

		foreach (TowerFloor floor in floors)
        {
            StageDef stageDef = new StageDef();
            stageDef.Init();

			int i = 0;
			foreach(TowerFloorUnit floorUnit in floor.floorSpaces)
			{
				if (floorUnit == null || floorUnit.unitCode == UnitCode.None)
				{
					i++;
					continue;
				}

				Unit unit = profile.GetUnit(floorUnit.unitUID);

				// Resolve spot.
				Vector2 spot = spots[i];
				// Space index i maps to spots[i]: spaces 0 to 2 fill column 0 at rows 2, 1 and 0,
				// and spaces 3 to 5 fill column 1 in the same order.
				TeamMemberDef member = unit.CreateTeamMember(Mathf.RoundToInt(spot.x), Mathf.RoundToInt(spot.y));
                if (unit is Hero)
                {
                    Hero hero = unit as Hero;
                    member.skin = hero.equippedSkin;
                }
				stageDef.units.Add(member);
				i++;
			}

			// Floors with no units add no stage, so the stage count can be lower than the floor
			// count.
			if (stageDef.units.Count!=0)
			{
                adventure.normalStages.Add(stageDef);
			}
        }
		return adventure;
    }

	/// <summary>
	/// Builds a battle adventure from the given floors, one stage per floor that has units. Units
	/// are resolved by uid through PlayerProfile.Instance, and heroes keep their equipped skin.
	/// </summary>
	public static AdventureDef CreateMultiplayerTowerAdventure(List<TowerFloor> floors)
	{
		PlayerProfile profile = PlayerProfile.Instance;
		AdventureDef adventure = new AdventureDef();
		adventure.Init();
		adventure.backgroundType = BackgroundType.Tower;

		// Find team member spots.
		#region FIND_SPOTS
		Vector2[] spots =  new Vector2[]{
			new Vector2(0, 2),
			new Vector2(0, 1),
			new Vector2(0, 0),
			new Vector2(1, 2),
			new Vector2(1, 1),
			new Vector2(1, 0)
		};
		#endregion

		foreach (TowerFloor floor in floors)
		{
			StageDef stageDef = new StageDef();
			stageDef.Init();

			int i = 0;
			foreach(TowerFloorUnit floorUnit in floor.floorSpaces)
			{
				if (floorUnit == null || floorUnit.unitCode == UnitCode.None)
				{
					i++;
					continue;
				}

				Unit unit = profile.GetUnit(floorUnit.unitUID);

				// Resolve spot.
				Vector2 spot = spots[i];
				TeamMemberDef member = unit.CreateTeamMember(Mathf.RoundToInt(spot.x), Mathf.RoundToInt(spot.y));
				if (unit is Hero)
				{
					Hero hero = unit as Hero;
					member.skin = hero.equippedSkin;
				}
				stageDef.units.Add(member);
				i++;
			}

			if (stageDef.units.Count!=0)
			{
				adventure.normalStages.Add(stageDef);
			}
		}
		return adventure;
	}

    /// <summary>
    /// Returns null when the tower may be attacked, otherwise a reason. Floor numbers in the
    /// message start at 1, so an empty second floor reports "Floor 2".
    /// </summary>
    public string GetAttackErrorMessage()
    {
        if (floors.Count==0)
        {
            return "No floors";
        }
        else
        {
            int floorIndex = 1;
            foreach (TowerFloor floor in floors)
            {
                if (floor.GetUnitCount() == 0)
                {
                    return "Floor " + floorIndex.ToString() + " must have at least one unit";
                }
                floorIndex++;
            }
        }
        return null;
    }

    /// <summary>
    /// Takes at most one hero per floor, the first one found by TowerFloor.GetHero.
    /// </summary>
    public List<Hero> GetHeroesInTower()
    {
        List<Hero> heroesInTower = new List<Hero>();
        foreach (TowerFloor floor in floors)
        {
            Hero hero = floor.GetHero();
            if (hero!=null)
            {
                heroesInTower.Add(hero);
            }
        }
        return heroesInTower;
    }

    public List<Unit> GetUnitsInTower()
    {
        List<Unit> unitsInTower = new List<Unit>();
        foreach (TowerFloor floor in floors)
        {
            // Six spaces per floor, matching the two columns by three rows that
            // TowerFloor.Validate allocates.
            for (int unitCode = 0; unitCode < 6; unitCode++)
            {
                TowerFloorUnit floorUnit = floor.GetFloorUnit(unitCode);
                if (floorUnit==null)
                {
                    continue;
                }

                // A uid that no longer resolves to a profile unit is skipped.
                Unit unit = PlayerProfile.Instance.GetUnit(floorUnit.unitUID);
                if (unit == null)
                {
                    continue;
                }

                unitsInTower.Add(unit);
            }

        }
        return unitsInTower;
    }


    /////////////////////////////// RESOURCE REWARD
	void HeroAddedToTower()
	{
		// A timer that is already running, or a due time still in the future, is left alone, so
		// adding more heroes never pushes the reward back.
		if (!timerActive && nextRewardTime<=TimeUtils.ServerTimeUTC )
		{
			nextRewardTime = TimeUtils.ServerTimeUTC + System.TimeSpan.FromSeconds(data.def.tower.rewardIntervalSecs);
			timerActive = true;
		}
        RefreshNotification();
	}

	/// <summary>
	/// Cancels the notification only when the last hero leaves. The timer keeps running, and Update
	/// later finds no hero and yields no stone.
	/// </summary>
	void HeroRemoveFromTower()
	{
		List<Hero> heroesInTower = GetHeroesInTower();
		if (heroesInTower.Count == 0)
        {
			CancelNotification();
		}
    }

    public bool HasReward()
    {
        return (defenseSoulStone != UnitCode.None);
    }

    /// <summary>
    /// Previews the pending reward without consuming it; returns null when none is waiting.
    /// </summary>
    public LootSet GetReward()
    {
        if (defenseSoulStone != UnitCode.None)
        {
            LootSet loot = new LootSet(false, AnalyticsManager.LootSources.Tower);
            loot.AddSoulStone(defenseSoulStone, 1);
            return loot;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Grants the pending stone, if any, and clears it. If heroes still defend, a new interval
    /// starts at once. An empty LootSet is returned when nothing was pending.
    /// </summary>
    public LootSet ClaimReward()
    {
        LootSet loot = new LootSet(false, AnalyticsManager.LootSources.Tower);

        Singleton<AnalyticsManager>.singleton.CollectTowerIncome(0, defenseSoulStone.ToString());

        if (defenseSoulStone != UnitCode.None)
        {
            loot.AddSoulStone(defenseSoulStone, 1);
            defenseSoulStone = UnitCode.None;
            if (RewardChangedEvent != null)
            {
                RewardChangedEvent.Invoke();
            }
        }

        if (GetHeroesInTower().Count > 0)
        {
            nextRewardTime = TimeUtils.ServerTimeUTC + System.TimeSpan.FromSeconds(data.def.tower.rewardIntervalSecs);
            timerActive = true;
            RefreshNotification(true);
        }

        profile.CollectableChanged();
        RefreshNotification(true);
        return loot;
    }

    public delegate void GenericEventHandler();
    public event GenericEventHandler RewardChangedEvent;

	/// <summary>
	/// Meant to be called repeatedly. When the reward timer expires, a random defending hero's code
	/// becomes the pending stone and replaces any unclaimed one; the timer then stops until a claim
	/// or hero placement restarts it.
	/// </summary>
	public void Update()
	{
		if (timerActive && nextRewardTime<=TimeUtils.ServerTimeUTC)
		{
			List<Hero> heroesInTower = GetHeroesInTower();
			if (heroesInTower.Count > 0)
			{
				// Unity's integer Random.Range excludes the upper bound, so every index from 0 to
				// Count - 1 can be chosen.
				defenseSoulStone = heroesInTower[Random.Range(0, heroesInTower.Count)].unitCode;
				if (RewardChangedEvent!=null)
				{
					RewardChangedEvent.Invoke();
				}
			}
			timerActive = false;
			profile.Save();
		}

		if(attacksLeft >= GetMaxAttacks())
		{
			// While the pool is full the refresh time follows the clock, so the first refill
			// period starts when an attack is spent.
			attacksLeftRefreshTime = TimeUtils.ServerTimeUTC;
		}
		else if (attacksLeftRefreshTime + System.TimeSpan.FromHours(SKUSettings.Instance.towerSettings.refreshAttacksTime) 
            <= TimeUtils.ServerTimeUTC )
		{
			TimeSpan timeDif = TimeUtils.ServerTimeUTC-attacksLeftRefreshTime;
			// Grants one attack for each whole refresh period that has passed. Example: with a
			// 4-hour period and 9 hours elapsed, 2 attacks are added.
			int addAttacks = (int) (timeDif.TotalHours / SKUSettings.Instance.towerSettings.refreshAttacksTime);
			attacksLeft +=addAttacks;

			if (attacksLeft >= GetMaxAttacks()) {
			
				attacksLeft = GetMaxAttacks ();
			}

			// Advances by whole periods only, so partial progress carries over. In the example
			// above the time moves forward 8 hours, leaving 1 hour toward the next attack.
			attacksLeftRefreshTime = attacksLeftRefreshTime.AddHours (SKUSettings.Instance.towerSettings.refreshAttacksTime * addAttacks);
			Secure.PlayerProfile.Instance.Save ();
		}

	}

	/// <summary>
	/// Returns zero when a reward is waiting. When the due time has passed with no reward, it
	/// returns a full interval, as if a new timer were about to start.
	/// </summary>
	public TimeSpan GetNextRewardTime()
	{
		if (nextRewardTime <= TimeUtils.ServerTimeUTC)
		{
			if (HasReward())
			{
				return TimeSpan.FromSeconds(0);
			}
			return TimeSpan.FromSeconds(data.def.tower.rewardIntervalSecs);
		}
		else
		{
			return TimeUtils.GetTimeRemainning(nextRewardTime);
		}
	}

	public int GetMaxAttacks()
	{
		return (int) SKUSettings.Instance.towerSettings.maxDailyAttacks;
	}

	public bool HasMaxAttacks()
	{
		return (attacksLeft >= GetMaxAttacks());
	}

	public void GainMaxAttacks()
	{
		attacksLeft = GetMaxAttacks ();
		attacksLeftRefreshTime = TimeUtils.ServerTimeUTC;
	}

	/// <summary>
	/// Moving the refresh time back brings the next refill that many minutes closer.
	/// </summary>
	public void SubtractAttackRefreshTime(int timeMins)
	{
		attacksLeftRefreshTime = attacksLeftRefreshTime.AddMinutes(-timeMins);
	}

	public void UseAttack()
	{
		attacksLeft--;
	}

	public bool CanAttackTower()
	{
		return attacksLeft > 0;
	}

	/// <summary>
	/// Price for refilling only the missing attacks. Example: max 5, 2 left and 10 per attack cost
	/// 30.
	/// </summary>
	public int GetRefreshDailyAttacksCost()
	{
		return (GetMaxAttacks () - attacksLeft) * (int)SKUSettings.Instance.towerSettings.refreshAttackCost;
	}

	public TimeSpan GetNextAttackRefresTime()
	{
		return TimeUtils.GetTimeRemainning(attacksLeftRefreshTime 
			+ TimeSpan.FromHours(SKUSettings.Instance.towerSettings.refreshAttacksTime));
	}

	public TimeSpan GetNewOponentCountdown()
	{
		return TimeUtils.GetTimeRemainning(newOponentDateTime);
	}

	/// <summary>
	/// Prices rise with each swap in a match. Past the end of the table the last entry is used:
	/// with 3 costs and 5 purchases, index 2 is read.
	/// </summary>
	public int GetNewOpponentCost()
	{
		int i = newOponentPurchases;
		if (i>=SKUSettings.Instance.towerSettings.refreshNewOpponentCosts.Count)
		{
			i = SKUSettings.Instance.towerSettings.refreshNewOpponentCosts.Count-1;
		}
		return (int)SKUSettings.Instance.towerSettings.refreshNewOpponentCosts[i];
	}

	public bool IsFirstOpponent(){
		return newOponentPurchases == 0;
	}

    /// <summary>
    /// Drops the current opponent and restarts the countdown until the next free opponent.
    /// </summary>
    public void PurchaseNewOponent()
    {
        newOponentPurchases++;
        towerMatch.SetNull();
        newOponentDateTime = TimeUtils.GetEndTimeUTC(TimeSpan.FromMinutes(SKUSettings.Instance.towerSettings.newOponentMinutesInterval));
    }

    /// <summary>
    /// Adds minutes to the countdown end; a negative value brings it earlier.
    /// </summary>
    public void SetNewOpponentCountdownTime(int value)
    {
		newOponentDateTime = newOponentDateTime.AddMinutes(value);
    }

    /// <summary>
    /// A new match also restarts the opponent countdown.
    /// </summary>
    public void SetTowerMatch(TowerSessionData towerMatch)
    {
        this.towerMatch = towerMatch;
        newOponentDateTime = TimeUtils.GetEndTimeUTC(TimeSpan.FromMinutes(SKUSettings.Instance.towerSettings.newOponentMinutesInterval));
    }

    public bool HasTowerMatch()
    {
        return (towerMatch != null && towerMatch.IsValid());
    }

    /// <summary>
    /// Does nothing when no match is active. Otherwise the match is cleared, swap pricing starts
    /// over, and the countdown is set one hour ahead.
    /// </summary>
    public void EndTowerMatch()
    {
        if (towerMatch.IsValid())
        {
            towerMatch.SetNull();
            newOponentPurchases = 0;
            newOponentDateTime = TimeUtils.GetEndTimeUTC(TimeSpan.FromHours(1));
        }
    }

	// Unit Trophies methods
	public int GetTotalTrophies()
	{
		return pvpData.trophies;
	}

	////////////////////////// POWER SCORE

	float CalcRarityPowerLevelMultiplier(Rarity rarity)
	{
		switch (rarity) {
		case Rarity.Common:
			return 1;
		case Rarity.Uncommon:
			return 1.05f;
		case Rarity.Rare:
			return 1.1f;
		case Rarity.SuperRare:
			return 1.15f;
		case Rarity.Epic:
			return 1.2f;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Score is Attack + Defence + MaxHP/3. Each of the top active skills adds
	/// level*2*skillLevel/3, and each top passive adds level*skillLevel/3. The total is multiplied
	/// by the rarity factor and rounded up. Example: 100+50+300/3 = 250; a level-10 hero with an
	/// active skill at level 3 and a passive at level 6 adds 20 + 20, and Common gives 290.
	/// </summary>
	public int CalcTowerHeroPowerScore(Hero hero)
	{
		int heroSoulLevel = hero.soulLevel;
		List<Skill> activeOnSkills = new List<Skill>();
		List<Skill> passiveOnSkills = new List<Skill>();
		foreach (Skill skill in hero.skills)
		{
			if(skill.isOn && skill.GetSkillType() == SkillType.Active)
			{
				activeOnSkills.Add(skill);
			}
			if(skill.isOn && skill.GetSkillType() == SkillType.Passive)
			{
				passiveOnSkills.Add(skill);
			}
		}
		// Sorting descending makes the capped loops below count the highest-level skills.
		activeOnSkills.Sort(Skill.SortByLevelDesc);
		passiveOnSkills.Sort(Skill.SortByLevelDesc);

		// Soul level 2 or more allows three active skills instead of two, and soul level 4 or more
		// allows two passives instead of one. Both counts are then capped by how many skills are
		// switched on.
		int maxActiveSkils = heroSoulLevel >= 2 ? 3 : 2;
		int maxPassiveaSkils = heroSoulLevel >= 4 ? 2 : 1;
		if (maxActiveSkils > activeOnSkills.Count) maxActiveSkils = activeOnSkills.Count;
		if (maxPassiveaSkils > passiveOnSkills.Count) maxPassiveaSkils = passiveOnSkills.Count;

		float powerScore = hero.Attack() + hero.Defence() + hero.MaxHP()/3.0f;

		for (int i = 0; i < maxActiveSkils; i++) 
		{
			powerScore += hero.level*2*( activeOnSkills[i].level/3.0f);
		}

		for (int i = 0; i < maxPassiveaSkils; i++)
		{
			powerScore += hero.level*(passiveOnSkills[i].level/3.0f);
		}

        float rarityMult = 1.0f;
        switch(hero.Rarity)
        {
            case Rarity.Common:
                rarityMult = 1.0f;
                break;
            case Rarity.Uncommon:
                rarityMult = 1.05f;
                break;
            case Rarity.Rare:
                rarityMult = 1.10f;
                break;
            case Rarity.SuperRare:
                rarityMult = 1.15f;
                break;
            case Rarity.Epic:
                rarityMult = 1.20f;
                break;
            default:
                Debug.LogError("Invalid rarity: " + hero.Rarity);
                break;
        }

		powerScore *= rarityMult ;

		return Mathf.CeilToInt(powerScore);
	}
		

	/// <summary>
	/// Pairs a score with its hero so FormatCalcPowerScore can sort heroes by score.
	/// </summary>
	class TestPowerScore {
		public int  score;
		public Hero hero;
	}

	/// <summary>
	/// Repeats CalcTowerHeroPowerScore step by step and returns a text trace of each part. The
	/// total shown is the unrounded float.
	/// </summary>
	public string FormatCalcTowerHeroPowerScore(Hero hero)
	{
		int heroSoulLevel = hero.soulLevel;
		string buffer = string.Empty;
		List<Skill> activeOnSkills = new List<Skill>();
		List<Skill> passiveOnSkills = new List<Skill>();
		foreach (Skill skill in hero.skills)
		{
			if(skill.isOn && skill.GetSkillType() == SkillType.Active)
			{
				activeOnSkills.Add(skill);
			}
			if(skill.isOn && skill.GetSkillType() == SkillType.Passive)
			{
				passiveOnSkills.Add(skill);
			}
		}
		activeOnSkills.Sort(Skill.SortByLevelDesc);
		passiveOnSkills.Sort(Skill.SortByLevelDesc);

		int maxActiveSkils = heroSoulLevel >= 2 ? 3 : 2;
		int maxPassiveaSkils = heroSoulLevel >= 4 ? 2 : 1;
		if (maxActiveSkils > activeOnSkills.Count) maxActiveSkils = activeOnSkills.Count;
		if (maxPassiveaSkils > passiveOnSkills.Count) maxPassiveaSkils = passiveOnSkills.Count;

		float powerScore = hero.Attack() + hero.Defence() + hero.MaxHP()/3.0f;

		buffer += "base=( Atk:"+hero.Attack()+"+Def:"+hero.Defence()+"+(HP:"+hero.MaxHP()+"/3)\n";
		float oldPowerScore = powerScore;
		for (int i = 0; i < maxActiveSkils; i++) 
		{
			powerScore += hero.level*2*( activeOnSkills[i].level/3.0f);
		}
		buffer += "+PSkill:"+(powerScore-oldPowerScore);

		oldPowerScore = powerScore;
		for (int i = 0; i < maxPassiveaSkils; i++)
		{
			powerScore += hero.level*(passiveOnSkills[i].level/3.0f);
		}
		buffer += "+ASkill:"+(powerScore-oldPowerScore)+")";

		float rarityMult = 1.0f;
		switch(hero.Rarity)
		{
		case Rarity.Common:
			rarityMult = 1.0f;
			break;
		case Rarity.Uncommon:
			rarityMult = 1.05f;
			break;
		case Rarity.Rare:
			rarityMult = 1.10f;
			break;
		case Rarity.SuperRare:
			rarityMult = 1.15f;
			break;
		case Rarity.Epic:
			rarityMult = 1.20f;
			break;
		default:
			Debug.LogError("Invalid rarity: " + hero.Rarity);
			break;
		}

		powerScore *= rarityMult ;

		buffer += "* Rarity:"+rarityMult;

		return hero.unitCode +"="+powerScore+"\n"+buffer;
	}

	/// <summary>
	/// Same formula for a battle definition. The soul level is read from the level of a Soul-type
	/// skill and stays 0 when the unit has none.
	/// </summary>
	public int CalcTowerHeroPowerScore(TeamMemberDef unit)
	{
		int heroSoulLevel = 0;
		List<SkillLevelDef> activeSkills = new List<SkillLevelDef>();
		List<SkillLevelDef> passiveSkills = new List<SkillLevelDef>();
		foreach (SkillLevelDef skill in unit.skills)
		{
			switch (skill.SkillAsset.skillType)
			{
			case SkillType.Active:
				activeSkills.Add(skill);
				break;
			case SkillType.Passive:
				passiveSkills.Add(skill);
				break;
			case SkillType.Soul:
				heroSoulLevel = skill.level;
				break;
			default:
				break;
			}
		}
		activeSkills.Sort(SkillLevelDef.SortByLevelDesc);
		passiveSkills.Sort(SkillLevelDef.SortByLevelDesc);

		int maxActiveSkils = heroSoulLevel >= 2 ? 3 : 2;
		int maxPassiveaSkils = heroSoulLevel >= 4 ? 2 : 1;
		if (maxActiveSkils > activeSkills.Count) maxActiveSkils = activeSkills.Count;
		if (maxPassiveaSkils > passiveSkills.Count) maxPassiveaSkils = passiveSkills.Count;

		float powerScore = unit.Attack + unit.Defense + unit.MaxHP/3.0f;

		for (int i = 0; i < maxActiveSkils; i++) 
		{
			powerScore += unit.level*2*( activeSkills[i].level/3.0f);
		}

		for (int i = 0; i < maxPassiveaSkils; i++)
		{
			powerScore += unit.level*(passiveSkills[i].level/3.0f);
		}

		float rarityMult = 1.0f;
		switch(unit.unitAsset.rarity)
		{
		case Rarity.Common:
			rarityMult = 1.0f;
			break;
		case Rarity.Uncommon:
			rarityMult = 1.05f;
			break;
		case Rarity.Rare:
			rarityMult = 1.10f;
			break;
		case Rarity.SuperRare:
			rarityMult = 1.15f;
			break;
		case Rarity.Epic:
			rarityMult = 1.20f;
			break;
		default:
			Debug.LogError("Invalid rarity: " + unit.unitAsset.rarity);
			break;
		}

		powerScore *= rarityMult ;

		return Mathf.CeilToInt(powerScore);
	}

	public int CalcTowerPowerScore(TeamMemberDef unit)
	{
        if (unit.unitAsset.unitType == UnitType.Hero)
        {
			return CalcTowerHeroPowerScore(unit);
		}
		else
		{
			return CalcTowerMonsterPowerScore(unit);
		}
	}

	/// <summary>
	/// Monsters count all their skills, divide skill levels by 15 instead of 3, and use rarity
	/// factors from 0.8 to 1.0.
	/// </summary>
	public int CalcTowerMonsterPowerScore(TeamMemberDef unit)
	{
		List<SkillLevelDef> activeSkills = new List<SkillLevelDef>();
		List<SkillLevelDef> passiveSkills = new List<SkillLevelDef>();
		foreach (SkillLevelDef skill in unit.skills)
		{
			if(skill.SkillAsset.skillType == SkillType.Active){
				activeSkills.Add(skill);
			}
			if(skill.SkillAsset.skillType == SkillType.Passive){
				passiveSkills.Add(skill);
			}
		}
		activeSkills.Sort(SkillLevelDef.SortByLevelDesc);
		passiveSkills.Sort(SkillLevelDef.SortByLevelDesc);

		int maxActiveSkils = activeSkills.Count; // all
		int maxPassiveaSkils = passiveSkills.Count; // all

		float powerScore = unit.Attack + unit.Defense + unit.MaxHP/3.0f;

		for (int i = 0; i < maxActiveSkils; i++) 
		{
			powerScore += unit.level*2*( activeSkills[i].level/15.0f );
		}

		for (int i = 0; i < maxPassiveaSkils; i++)
		{
			powerScore += unit.level*(passiveSkills[i].level/15.0f);
		}


		float rarityMult = 1.0f;
		switch(unit.unitAsset.rarity)
		{
		case Rarity.Common:
			rarityMult = 0.80f; // lets make points a bit harder to get for monsters
			break;
		case Rarity.Uncommon:
			rarityMult = 0.85f;
			break;
		case Rarity.Rare:
			rarityMult = 0.90f;
			break;
		case Rarity.SuperRare:
			rarityMult = 0.95f;
			break;
		case Rarity.Epic:
			rarityMult = 1.0f;
			break;
		default:
			Debug.LogError("Invalid rarity: " + unit.unitAsset.rarity);
			break;
		}

		powerScore *= rarityMult ;

		return Mathf.CeilToInt(powerScore);
	}

	public int CalcMatchBracket()
	{
		return PlayerProfile.Instance.lordLevel;
	}

	/// <summary>
	/// Debug text for CalcPowerScore: the total of the four best hero scores followed by each one's
	/// trace.
	/// </summary>
	public string FormatCalcPowerScore()
	{
		string res = string.Empty;
		List<TestPowerScore> scores = new List<TestPowerScore>();
		foreach(Hero hero in PlayerProfile.Instance.heroes)
		{
			TestPowerScore pw = new TestPowerScore();
			pw.score = CalcTowerHeroPowerScore(hero);
			pw.hero = hero;
			scores.Add(pw);
		}
		// Sorting ascending and then reversing puts the highest score first.
		scores.Sort((x, y) => x.score.CompareTo(y.score));
		scores.Reverse();
		int score = 0;
		int count = 4;
		if (scores.Count < 4)
			count = scores.Count;
		for(int i = 0; i < count; i++)
		{
			score+=scores[i].score;

			res+=FormatCalcTowerHeroPowerScore(scores[i].hero)+"\n";
		}

		return "PowerScore:"+score+"\n"+res;
	}

	/// <summary>
	/// Sums the four highest hero scores, or all of them if the player has fewer than four.
	/// Example: 300, 250, 200, 150 and 100 give 900.
	/// </summary>
	public int CalcPowerScore()
	{
		List<int> scores = new List<int>();
		foreach(Hero hero in PlayerProfile.Instance.heroes)
		{
			scores.Add(CalcTowerHeroPowerScore(hero));
		}
		scores.Sort();
		scores.Reverse();
		int score = 0;
		int count = 4;
		if (scores.Count < 4)
			count = scores.Count;
		for(int i = 0; i < count; i++)
		{
			score+=scores[i];
		}
		return score;
	}





}
