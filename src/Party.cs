/*
 * Holds a party as a list of unit ids in slots, with 0 marking an empty slot, and resolves those
 * ids to units through the player profile stored by Validate. Validate must run before any member
 * that reads the profile. It also sizes the slot list to the game's configured maximum. When a
 * dynamic campaign asset is set, its caps decide which slots are locked, how many units of each
 * type may be in the party, and which heroes are required. ValidateParty enforces these caps after
 * emptying slots whose units are missing, busy or in locked slots. CanUnitBeAddedToParty answers
 * single add requests and gives a localized reason when a type cap is reached.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Party
{
	// Constants
	public const int UnitCodeNone = 0;
	
	// Member Data
	public GameMode gameMode;
	private Secure.PlayerProfile profile;
    private DynamicCampaignAsset dynaData;
	/// <summary>
	/// Slots lock in this order as the campaign's party cap drops below the absolute maximum: one
	/// slot short locks index 3, two short lock 3 and 0, three short lock 3, 0 and 1.
	/// </summary>
	public readonly int[] LockedSlotOrder = new int[]{3,0,1};
	public Formation formation = Formation.Back2Forward2;
	public List<int> dudes = new List<int>();
	
	/// <summary>
	/// Stays 4 until Validate replaces it with the configured maximum; IsSlotLocked and IsFullParty
	/// read it.
	/// </summary>
	private int absouluteMaxPartySize = 4;
	
	public Party()
	{
	}

    public bool IsPvpGameMove()
    {
        return gameMode == GameMode.HeroBattleParty1 || gameMode == GameMode.HeroBattleParty2 || gameMode == GameMode.HeroBattleParty3;
    }
	
	/// <summary>
	/// Copies the mode, formation and a new copy of the slot list. The profile and campaign asset
	/// are not carried over, and the maximum goes back to 4, so the clone needs Validate (and
	/// SetDynamicCampaignAsset where used) before its profile-reading members are called.
	/// </summary>
	public Party Clone()
	{
		Party clone = new Party();
        clone.gameMode = gameMode;
        clone.formation = formation;
        clone.dudes = new List<int>(dudes);
        return clone;
	}
	
	/// <summary>
	/// If the slot count differs from the configured maximum, the list is replaced with all-empty
	/// slots rather than padded or trimmed. For example, a saved party of 3 slots with a maximum of
	/// 4 comes back as four empty slots.
	/// </summary>
	public void Validate( DataAsset data, Secure.PlayerProfile profile )
	{
		this.profile = profile;
		
		absouluteMaxPartySize = data.def.formulas.gameConstants.maxPartySize;
        if (dudes.Count != absouluteMaxPartySize)
        {
            dudes = new List<int>();

            while (dudes.Count < absouluteMaxPartySize)
                dudes.Add(UnitCodeNone);
        }
	}

	/// <summary>
	/// Each slot is cleaned on its own first. Only with a campaign asset are required heroes
	/// placed, and then the per-type caps trimmed. Because of this order, the trimming already sees
	/// the required heroes and removes other heroes before them.
	/// </summary>
	public void ValidateParty()
	{
		for (int i = 0; i < dudes.Count; i++)
		{
			int uid = dudes[i];
			
			// Empty slot
			if (uid == UnitCodeNone)
				continue;
			
			// Unit was sold/deleted
			Unit unit = profile.GetUnit(uid);
			if (unit == null)
			{
				dudes[i] = UnitCodeNone;
				continue;
			}
			
			// Unit is engaged in a mission or defending the tower
			if (ActivityPreventsBeingInParty(unit))
			{
				dudes[i] = UnitCodeNone;
				continue;
			}

			// Dont allow non free slots to exists
			if (IsSlotLocked(i))
			{
				dudes[i] = UnitCodeNone;
				continue;
			}
		}

        if (dynaData != null)
        {
            PutRequiredHeroesInParty();
            ValidateUnitCounts();
        }
	}

    public void SetDynamicCampaignAsset(DynamicCampaignAsset dynaData)
    {
        this.dynaData = dynaData;
    }
	
	/// <summary>
	/// Writes units by position, and a null entry empties its slot; slots at or beyond units.Count
	/// keep their current ids.
	/// </summary>
	public void SetDudes( List<Unit> units )
	{
		for (int i = 0; i < units.Count; i++)
		{
			if (units[i] == null)
			{
				dudes[i] = UnitCodeNone;
				continue;
			}
			dudes[i] = units[i].uid;
		}
	}
	
	public bool IsInParty( int uid )
	{
		return (dudes.IndexOf(uid) != -1);
	}
	
	/// <summary>
	/// Compares the resolved unit count with the campaign cap when an asset is set, otherwise with
	/// the absolute maximum.
	/// </summary>
	public bool IsFullParty()
	{
        if (dynaData == null)
        {
            return PartySize() >= absouluteMaxPartySize;
        }
        else
        {
            return PartySize() >= dynaData.maxPartySize;   
        }
	}
	
	public void ClearParty()
	{
		for (int i = 0; i < dudes.Count; i++)
		{
			dudes[i] = UnitCodeNone;
		}
	}
	
	/// <summary>
	/// Counts only ids that still resolve to a unit, so empty slots and ids of removed units are
	/// not counted.
	/// </summary>
	public int PartySize()
	{
		return RetrieveUnits().Count;
	}
	
	public List<Unit> RetrieveUnits()
	{
		List<Unit> units = new List<Unit>();
		
		for (int i = 0; i < dudes.Count; i++)
		{
			Unit unit = profile.GetUnit( dudes[i] );
			if (unit != null)
				units.Add( unit );
		}
		
		return units;
	}
	
	/// <summary>
	/// On the test tower nothing excludes a unit. Otherwise, a heroic mission or tower defence
	/// excludes it, and any other status allows it.
	/// </summary>
	public bool ActivityPreventsBeingInParty( Unit unit )
	{
        // No activity checks are needed on the test tower
        if (gameMode == GameMode.TestTower)
            return false;

		switch (profile.GetActivityStatus(unit))
		{
			case ActivityStatusType.None:
				break;
			
			case ActivityStatusType.HeroicMission:
				return true;
			case ActivityStatusType.DefendingTower:
				return true;
		}
		
		return false;
	}

    /// <summary>
    /// The test tower always allows monsters; other modes need a campaign asset with a monster cap
    /// above zero.
    /// </summary>
    public bool AllowMonsters
    {
        get {
            if (gameMode == GameMode.TestTower)
                return true;

            if (dynaData == null) 
                return false;
            return dynaData.maxMonsters > 0;
        }
    }

    /// <summary>
    /// Same rule as AllowMonsters, using the machine cap.
    /// </summary>
    public bool AllowMachines
    {
        get
        {
            if (gameMode == GameMode.TestTower)
                return true;

            if (dynaData == null)
                return false;
            return dynaData.maxMachines > 0;
        }
    }

    /// <summary>
    /// Example: with an absolute maximum of 4 and a campaign cap of 2, two slots lock, indices 3
    /// and 0, leaving slots 1 and 2 usable. With no asset, or a cap at or above the maximum, no
    /// slot is locked.
    /// </summary>
    public bool IsSlotLocked(int index)
    {
        if (dynaData == null)
            return false;

        if (dynaData.maxPartySize >= absouluteMaxPartySize)
            return false;

        int lockedSlots = absouluteMaxPartySize - dynaData.maxPartySize;
        for (int i = 0; i < lockedSlots; i++)
        {
            int lockedIndex = LockedSlotOrder[i];
            if (index == lockedIndex)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Without a campaign asset every unit is allowed. Swapping in a unit of the same type as the
    /// replacement is also allowed, since type counts do not change. Otherwise current units are
    /// counted by type, and the add is refused with a reason once that type's count already meets
    /// its cap.
    /// </summary>
    public bool CanUnitBeAddedToParty(Unit questionedUnit, Unit replacementUnit, ref string reason)
    {
        if (dynaData == null)
            return true;

        if (replacementUnit != null && questionedUnit.unitType == replacementUnit.unitType)
            return true;

        // The cap array is ordered hero, monster, machine and indexed by the integer value of
        // UnitType, so those enum values must line up with this order.
        int[] unitCounts = new int[3];
        int[] maxCounts = new int[]
        {
            dynaData.maxHeroes, dynaData.maxMonsters, dynaData.maxMachines
        };

        for (int i = 0; i < dudes.Count; i++)
        {
            Unit countedUnit = profile.GetUnit(dudes[i]);
            if (countedUnit == null)
                continue;

            unitCounts[(int)countedUnit.unitType]++;
        }

        int questionedIndex = (int)questionedUnit.unitType;
        int questionedTypeCount = unitCounts[questionedIndex];
        int questionedMax = maxCounts[questionedIndex];

        if (questionedTypeCount >= questionedMax)
        {
            // Generate reason...
            if (questionedUnit.unitType == UnitType.Hero)
            {
                // A hero count of 0 that already meets the cap means the cap is 0, so heroes are
                // disabled for this campaign.
                if (questionedTypeCount == 0)
                    reason = Localization.Instance.GetText("PartyDlg.HeroesDisabled");
                else if (questionedTypeCount == 1)
                    reason = Localization.Instance.GetText("PartyDlg.OneHeroLimit");
                else
                    reason = Localization.Instance.GetFormatedText("PartyDlg.HeroLimit", "HeroLimit", questionedMax.ToString());
            }
            else if (questionedUnit.unitType == UnitType.Monster)
            {
                if (questionedTypeCount == 1)
                    reason = Localization.Instance.GetText("PartyDlg.OneMonsterLimit");
                else
                    reason = Localization.Instance.GetFormatedText("PartyDlg.MonsterLimit", "MonsterLimit", questionedMax.ToString());
            }
            else if (questionedUnit.unitType == UnitType.Defense)
            {
                if (questionedTypeCount == 1)
                    reason = Localization.Instance.GetText("PartyDlg.OneMachineLimit");
                else
                    reason = Localization.Instance.GetFormatedText("PartyDlg.MachineLimit", "MachineLimit", questionedMax.ToString());
            }
            return false;
        } 

        // Can be added
        return true;
    }

    /// <summary>
    /// Walks the slots in order and groups resolved units by type. When a group grows past its
    /// type's cap, the action depends on the type. For heroes, when the campaign has required
    /// heroes, the earliest non-required hero in the group is removed instead of the current unit,
    /// and nothing is removed if all of them are required. For any other case, the unit just
    /// reached is emptied. Example: with a monster cap of 1 and monsters in slots 0 and 2, slot 2
    /// is emptied.
    /// </summary>
    void ValidateUnitCounts()
    {
        Dictionary<UnitType, List<Unit>> map = new Dictionary<UnitType, List<Unit>>();
        int[] maxCounts = new int[]
        {
            dynaData.maxHeroes, dynaData.maxMonsters, dynaData.maxMachines
        };

        // Collect units
        for (int i = 0; i < dudes.Count; i++)
        {
            Unit countedUnit = profile.GetUnit(dudes[i]);
            if (countedUnit == null)
                continue;

            if (!map.ContainsKey(countedUnit.unitType))
                map[countedUnit.unitType] = new List<Unit>();

            map[countedUnit.unitType].Add(countedUnit);

            if (map[countedUnit.unitType].Count > maxCounts[(int)countedUnit.unitType]) {

                // Do we have a hero typed unit with required hero that is not in this campaigns required list,
                // if so, we do not want to remove it!
                if ((int)countedUnit.unitType == (int)UnitType.Hero && dynaData.requiredHeroes.Count > 0)
                {
                    Unit nonRequiredHero = map[countedUnit.unitType].Find(delegate(Unit hero) {

                        return (dynaData.requiredHeroes.IndexOf(hero.unitCode) == -1);

                    });
                    // remove non required hero!
                    if (nonRequiredHero != null)
                    {
                        map[countedUnit.unitType].Remove(nonRequiredHero);
                        dudes[dudes.IndexOf((int)nonRequiredHero.unitCode)] = UnitCodeNone;
                    }
                }
                else 
                {
                    // Remove potential conflict unit from party!
                    dudes[i] = UnitCodeNone;
                    map[countedUnit.unitType].Remove(countedUnit);
                }                               
            }
        }
    }

    /// <summary>
    /// For each required hero code not already among the slot values, unlocked slots are scanned.
    /// The first empty slot ends the scan and is used. Failing that, the last slot whose value is
    /// not a required hero is used. Example: with slots [5, 0, 7, 9] and none locked, index 1
    /// receives the hero.
    /// </summary>
    void PutRequiredHeroesInParty()
    {
        if (dynaData.requiredHeroes.Count > 0)
        {
            List<int> needToBeAdded = new List<int>();

            // collect heroes that needs to be added
            foreach (UnitCode hero in dynaData.requiredHeroes)
            {
                int code = (int)hero;
                if (IsInParty(code))
                    continue;

                needToBeAdded.Add(code);
            }

            // Try and add heroes
            foreach (int ucode in needToBeAdded)
            {
                int emptySlot = -1;
                for (int i = 0; i < dudes.Count; i++)
                {
                    if (IsSlotLocked(i))
                        continue;

                    // Remember first empty slot found and use it in case there is no other place to put the required hero
                    if (dudes[i] == UnitCodeNone)
                    {
                        emptySlot = i;
                        break; // Empty slot means we can add the hero without replacing an existing unit, break!
                    }

                    // If the unit added is a hero then prefer slot that is occupied by a unit that is not required
                    if (dynaData.requiredHeroes.IndexOf((UnitCode)dudes[i]) == -1)
                    {
                        emptySlot = i;
                    }
                }

                dudes[emptySlot] = ucode;
            }
        }
    }

    /// <summary>
    /// True with no campaign asset or an empty required list; otherwise every required hero code
    /// must appear among the slot values.
    /// </summary>
    public bool HasRequiredHeroes()
    {
        if (dynaData == null)
        {
            return true;
        }
        
        if (dynaData.requiredHeroes.Count == 0)
        {
            return true;
        }

        foreach (UnitCode hero in dynaData.requiredHeroes)
        {
            int code = (int)hero;
            if (!IsInParty(code))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the asset's own list rather than a copy, and needs a campaign asset to have been
    /// set.
    /// </summary>
    public List<UnitCode> GetRequiredHeroes()
    {
        return dynaData.requiredHeroes;
    }
}
