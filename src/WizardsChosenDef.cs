/*
 * Builds computer-controlled opponents as GIShareGameData, with one stage per requested count and
 * one four-unit team per stage. A team either comes from the predefined teams list, filtered by
 * keeper-level strength, a blacklist and units already used, or is assembled at random from
 * hard-coded DPS, tank and healer hero ID pools. Both routes track used unit codes in a list that
 * lasts for the whole call, so later stages avoid repeating units. Each unit is then resolved by
 * hero ID, placed by the team's formation, given skills scaled by keeper level, and rolled a
 * weapon and an armor set.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// One slot of a team; the hero ID is resolved through WizardsChosenDef.GetUnit, and
/// soulSkillChance is copied onto the built team member's aiSoulSkillChance.
/// </summary>
[Serializable]
public class WizardsChosenTeamUnit {
    public string heroID; // note: this is heroID, not unitCode
    public float soulSkillChance;

    public WizardsChosenTeamUnit() {

    }

    public WizardsChosenTeamUnit(string heroID, float soulSkillChance) {
        this.heroID = heroID;
        this.soulSkillChance = soulSkillChance;
    }
}

/// <summary>
/// A predefined team; IsValidStrength tests strength against the keeper level, id is checked
/// against the PvP blacklist, and units are read in order so each index picks a formation slot.
/// </summary>
[Serializable]
public class WizardsChosenTeam {
    public int id;
    public Formation formation;
    public List<WizardsChosenTeamUnit> units;
    public int strength;

    public WizardsChosenTeam() {

    }
}

/// <summary>
/// Per-hero data keyed by heroID; unitCode drives exclusion and asset lookup, every active skill is
/// granted, and so is the first passive skill, plus the second from keeper level 45, so
/// passiveSkills needs that many entries.
/// </summary>
[Serializable]
public class WizardsChosenUnit {
    public string heroID;
    public UnitCode unitCode;
    public List<SkillCode> activeSkills;
    public List<SkillCode> passiveSkills;

    public WizardsChosenUnit() {

    }
}

[Serializable]
public class WizardsChosenDef {
    public List<WizardsChosenUnit> units;
    public List<WizardsChosenTeam> teams;

    public WizardsChosenDef() {

    }

    /// <summary>
    /// Linear search returning the first unit whose heroID matches, or null; every caller except
    /// GetValidUnit dereferences the result directly, so each hero ID used by a team must exist
    /// here.
    /// </summary>
    public WizardsChosenUnit GetUnit(string heroID) {
        foreach (WizardsChosenUnit unit in units) {
            if (unit.heroID == heroID) {
                return unit;
            }
        }
        return null;
    }

    /// <summary>
    /// Draws one hero from the DPS pool and, if it has no unit or its code is already used, draws
    /// again recursively until a draw succeeds.
    /// </summary>
    private WizardsChosenUnit GetRandomDPS(List<UnitCode> disabledUnits) {
        string[] dpsUnits = { "Amazon1", "Archer1", "Archer2", "Archmage1", "Archmage2", "Archmage3", "Barbarian1", "Blackguard2", "Cavalier1", "Druid2", "Druid4", "Fighter2", "Kensai1", "Kensai2", "Kensai3", "Mage1", "Monk1", "Monk2", "Mystic1", "Mystic2", "Mystic3", "Necromancer1", "Necromancer2", "Ninja1", "Ninja2", "Paladin2", "Paladin3", "Pirate1", "Pirate1", "Pirate2", "Ranger1", "Ranger2", "Samurai3", "Samurai4", "Shaman1", "Sorceress1", "Sorceress2", "Spellsword1", "Spellsword2", "Swashbuckler1", "Templar1", "Templar4", "Thief1", "Warlock1", "Warlock2", "Warmaster2", "Warmaster4", "Witch1", "Valkyrie2", "Witch2", "Berserker2", "Fighter3", "Mage2", "Thief2" };
        WizardsChosenUnit unit = GetValidUnit(disabledUnits, ref dpsUnits);
        if (unit==null) {
            return GetRandomDPS(disabledUnits);
        }
        return unit;
    }

    /// <summary>
    /// Same retry scheme as GetRandomDPS over the tank pool; some hero IDs are in both pools, and
    /// the shared disabledUnits list stops a unit code being picked twice.
    /// </summary>
    private WizardsChosenUnit GetRandomTank(List<UnitCode> disabledUnits) {
        string[] tankUnits = { "Amazon2", "Barbarian2", "Blackguard1", "Blackguard2", "Cavalier2", "Fighter1", "Fighter3", "Knight1", "Monk1", "Monk2", "Ninja1", "Ninja2", "Paladin1", "Paladin2", "Paladin3", "Ranger1", "Ranger3", "Samurai1", "Samurai2", "Samurai3", "Samurai4", "Shaman2", "Swashbuckler2", "Templar2", "Templar3", "Warmaster1", "Warmaster3", "Valkyrie1", "Berserker2", "Necromancer1", "Sorceress3", "Spellsword3", "Witch1" };
        WizardsChosenUnit unit = GetValidUnit(disabledUnits, ref tankUnits);
        if (unit == null) {
            return GetRandomTank(disabledUnits);
        }
        return unit;
    }

    /// <summary>
    /// Makes one random draw and leaves the pool unchanged; returns null when the hero ID has no
    /// unit or its code is already in disabledUnits, otherwise adds the code to disabledUnits
    /// before returning, so the caller's list grows with every success.
    /// </summary>
    private WizardsChosenUnit GetValidUnit(List<UnitCode> disabledUnits, ref string[] units) {
        if (units.Length == 0) {
            return null;
        }
        string heroID = units[UnityEngine.Random.Range(0, units.Length)];
        WizardsChosenUnit unit = GetUnit(heroID);
        bool isUnitValid = true;
        if (unit!=null) {
            if (disabledUnits.Contains(unit.unitCode)) {
                isUnitValid = false;
            }
        } else {
            isUnitValid = false;
        }
        if (isUnitValid) {
            disabledUnits.Add(unit.unitCode);
            return unit;
        }
        return null;
    }

    /// <summary>
    /// Tries the healer pool at tryIndex 0, 1, 2 and 3, four single draws in all, and then falls
    /// back to a DPS draw.
    /// </summary>
    private WizardsChosenUnit GetRandomHealer(List<UnitCode> disabledUnits, int tryIndex = 0) {
        string[] healerUnits = { "Cleric1", "Cleric2", "Cleric3", "Druid1", "Druid3", "Witch1", "Mystic3" };
        WizardsChosenUnit unit = GetValidUnit(disabledUnits, ref healerUnits);
        if (unit==null) {
            if (tryIndex < 3) {
                return GetRandomHealer(disabledUnits, tryIndex + 1);
            }
            return GetRandomDPS(disabledUnits);
        }
        return unit;
    }

    /// <summary>
    /// Fixed strength 4 and Back3Forward1; the order of adds matters because unit index selects the
    /// formation slot: the two DPS take slots 0 and 1, the tank slot 2, and the fourth unit slot 3.
    /// </summary>
    private WizardsChosenTeam CreateRandomTeam(List<UnitCode> disabledUnits, int keeperLevel) {
        WizardsChosenTeam team = new WizardsChosenTeam();
        team.strength = 4;
        team.formation = Formation.Back3Forward1;
        team.units = new List<WizardsChosenTeamUnit>();
        float aiSoulSkillChance = 0.25f;
        team.units.Add(new WizardsChosenTeamUnit(
            GetRandomDPS(disabledUnits).heroID,
            aiSoulSkillChance
        ));
        team.units.Add(new WizardsChosenTeamUnit(
            GetRandomDPS(disabledUnits).heroID,
            aiSoulSkillChance
        ));
        team.units.Add(new WizardsChosenTeamUnit(
            GetRandomTank(disabledUnits).heroID,
            aiSoulSkillChance
        ));
        // About 30% of random teams take a third DPS, the rest a healer.
        if (UnityEngine.Random.Range(0f,1f) < 0.3f) {
            team.units.Add(new WizardsChosenTeamUnit(
                GetRandomDPS(disabledUnits).heroID,
                aiSoulSkillChance
            ));
        } else {
            team.units.Add(new WizardsChosenTeamUnit(
                GetRandomHealer(disabledUnits).heroID,
                aiSoulSkillChance
            ));
        }
        return team;
    }

    /// <summary>
    /// Keeps teams allowed at this keeper level, not in the WizardsChosenTeamBlacklist, and with no
    /// unit code already in excludedUnits, then picks one of them at random; if none pass, it picks
    /// from the full list.
    /// </summary>
    private WizardsChosenTeam GetRandomTeam(int keeperLevel, ref List<UnitCode> excludedUnits) {
        List<WizardsChosenTeam> validTeams = new List<WizardsChosenTeam>();
        foreach (var team in teams) {
            if (!IsValidStrength(keeperLevel, team.strength)) {
                continue;
            }
            if (SKUSettings.Instance.pvpConfig.WizardsChosenTeamBlacklist.Contains(team.id)) {
                continue;
            }
            bool hasValidUnit = true;
            foreach (var unit in team.units) {
                UnitCode unitCode = GetUnit(unit.heroID).unitCode;
                if (excludedUnits.Contains(unitCode)) {
                    hasValidUnit = false;
                    break;
                }
            }
            if (hasValidUnit) {
                validTeams.Add(team);
            }
        }
        WizardsChosenTeam selectedTeam = null;
        if (validTeams.Count == 0) {
            selectedTeam = teams[UnityEngine.Random.Range(0, teams.Count)];
        } else {
            selectedTeam = validTeams[UnityEngine.Random.Range(0, validTeams.Count)];
        }
        // Records every unit code of the chosen team, even one from the unfiltered fallback, so
        // later stages in the same call avoid them.
        foreach (var unit in selectedTeam.units) {
            UnitCode unitCode = GetUnit(unit.heroID).unitCode;
            excludedUnits.Add(unitCode);
        }
        return selectedTeam;
    }

    /// <summary>
    /// Returns four grid positions indexed by a unit's place in the team; a formation not in the
    /// switch leaves all four at (0,0). The values are later truncated to int coordinates.
    /// </summary>
    private Vector2[] GetFormation(Formation formation) {
        Vector2[] formationOrder = new Vector2[4] { new Vector2(0f,0f), new Vector2(0f,0f), new Vector2(0f,0f), new Vector2(0f,0f) };
        switch (formation) {
            case Formation.Back3Forward1: {
                    formationOrder[0] = new Vector2(1f, 2f);
                    formationOrder[1] = new Vector2(1f, 1f);
                    formationOrder[2] = new Vector2(0f, 1f);
                    formationOrder[3] = new Vector2(1f, 0f);
                    break;
                }
            case Formation.Back2Forward2: {
                    formationOrder[0] = new Vector2(1f, 1f);
                    formationOrder[1] = new Vector2(1f, 0f);
                    formationOrder[2] = new Vector2(0f, 1f);
                    formationOrder[3] = new Vector2(0f, 0f);
                    break;
                }
            case Formation.Back1Forward3: {
                    formationOrder[0] = new Vector2(0f, 2f);
                    formationOrder[1] = new Vector2(1f, 1f);
                    formationOrder[2] = new Vector2(0f, 1f);
                    formationOrder[3] = new Vector2(0f, 0f);
                    break;
                }
        }
        return formationOrder;
    }

    /// <summary>
    /// Random.Range(1, 15) yields 1 to 14, so the value spans keeperLevel+1 to keeperLevel+14; at
    /// level 30 that is 31 to 44, giving Uncommon up to 40 and Rare from 41.
    /// </summary>
    private Rarity RollWeaponRarity(int keeperLevel) {
        int rarityValue = UnityEngine.Random.Range(1, 15) + keeperLevel;
        if (rarityValue <= 20) {
            return Rarity.None;
        } else if (rarityValue <= 30) {
            return Rarity.Common;
        } else if (rarityValue <= 40) {
            return Rarity.Uncommon;
        } else if (rarityValue <= 45) {
            return Rarity.Rare;
        } else if (rarityValue <= 55) {
            return Rarity.SuperRare;
        }
        return Rarity.Epic;
    }

    /// <summary>
    /// Random.Range(1, 10) adds 1 to 9; at level 40 the value is 41 to 49, which is Common up to 44
    /// and Uncommon above.
    /// </summary>
    private Rarity RollArmorSetRarity(int keeperLevel) {
        int rarityValue = UnityEngine.Random.Range(1, 10) + keeperLevel;
        if (rarityValue <= 30) {
            return Rarity.None;
        } else if (rarityValue <= 44) {
            return Rarity.Common;
        } else if (rarityValue <= 51) {
            return Rarity.Uncommon;
        } else if (rarityValue <= 55) {
            return Rarity.Rare;
        } else if (rarityValue <= 57) {
            return Rarity.SuperRare;
        }
        return Rarity.Epic;
    }

    /// <summary>
    /// Mathf.RoundToInt rounds halves to even; level 42 gives 8.4, which rounds to 8.
    /// </summary>
    private int GetEnchanterLevel(int keeperLevel) {
        return Mathf.RoundToInt( keeperLevel / 5f );
    }

    /// <summary>
    /// Each pass adds 1 to 3, since Random.Range(0, 3) yields 0 to 2; two passes give 2 to 6.
    /// </summary>
    private int RollEnchantLevelCount(int times) {
        int value = 0;
        for (int i = 0; i < times; i++) {
            value += UnityEngine.Random.Range(0, 3) + 1;
        }
        return value;
    }

    /// <summary>
    /// Returns 0 up to level 30; above that it sums one to four rolls by level band and subtracts
    /// one, so levels 31 to 45 give 0 to 2, 46 to 47 give 1 to 5, 48 to 49 give 2 to 8, and 50 up
    /// gives 3 to 11.
    /// </summary>
    private int RollEnchantLevel(int keeperLevel) {
        int server = 0;
        if (keeperLevel <= 30) {
            return 0;
        }
        if (keeperLevel <= 45) {
            server = RollEnchantLevelCount(1);
        } else if (keeperLevel <= 47) {
            server = RollEnchantLevelCount(2);
        } else if (keeperLevel <= 49) {
            server = RollEnchantLevelCount(3);
        } else {
            server = RollEnchantLevelCount(4);
        }
        return (server-1);
    }

    /// <summary>
    /// Always replaces the member's weapon with a new Weapon, which stays at its defaults if no
    /// weapon of the unit's class has the rolled rarity. Otherwise the weapon is set to
    /// keeperLevel, and its bonus comes from the enchanting table using enchanter level, rarity and
    /// enchant level.
    /// </summary>
    private void AddWeapon(TeamMemberDef teamMember, int keeperLevel) {
        Rarity rarity = RollWeaponRarity(keeperLevel);
        List<WeaponAsset> weapons = DataAsset.Instance.def.GetWeaponsByWeaponClass(teamMember.unitAsset.weaponClassType);
        weapons = WeaponAsset.FilterByRarity(weapons, rarity);
        teamMember.weapon = new Weapon();
        if (weapons.Count==0) {
            return;
        }
        WeaponAsset weapon = weapons[UnityEngine.Random.Range(0, weapons.Count)];
        teamMember.weapon.weaponCode = weapon.code;
        teamMember.weapon.level = keeperLevel;
        teamMember.weapon.enchantLevel = RollEnchantLevel(keeperLevel);
        teamMember.weapon.enchanterLevel = GetEnchanterLevel(keeperLevel);
        teamMember.weapon.enchantAtkDefBonus = DataAsset.Instance.def.enchanting.GetEnchantedBonusTotal(teamMember.weapon.enchanterLevel, rarity, teamMember.weapon.enchantLevel);
    }

    /// <summary>
    /// Works like AddWeapon for armor sets, matching the unit's armor class and using the armor
    /// rarity roll.
    /// </summary>
    private void AddArmor(TeamMemberDef teamMember, int keeperLevel) {
        Rarity rarity = RollArmorSetRarity(keeperLevel);
        List<ArmorSetAsset> armorSets = DataAsset.Instance.def.GetArmorSetsByType(teamMember.unitAsset.armorClassType);
        armorSets = ArmorSetAsset.FilterByRarity(armorSets, rarity);
        teamMember.armorSet = new Armor();
        if (armorSets.Count == 0) {
            return;
        }
        ArmorSetAsset armorSet = armorSets[UnityEngine.Random.Range(0, armorSets.Count)];
        teamMember.armorSet.armorSetCode = armorSet.code;
        teamMember.armorSet.level = keeperLevel;
        teamMember.armorSet.enchantLevel = RollEnchantLevel(keeperLevel);
        teamMember.armorSet.enchanterLevel = GetEnchanterLevel(keeperLevel);
        teamMember.armorSet.enchantAtkDefBonus = DataAsset.Instance.def.enchanting.GetEnchantedBonusTotal(teamMember.armorSet.enchanterLevel, rarity, teamMember.armorSet.enchantLevel);
    }

    /// <summary>
    /// Levels up to 20 allow strength 3 or less, up to 30 allow 4 or less, up to 40 allow 5 or
    /// less, and above 40 allow 2 or more.
    /// </summary>
    private bool IsValidStrength(int keeperLevel, int strength) {
        if (keeperLevel <= 20) {
            return strength <= 3;
        } else if (keeperLevel <= 30) {
            return strength <= 4;
        } else if (keeperLevel <= 40) {
            return strength <= 5;
        }
        return strength >= 2;
    }

    /// <summary>
    /// Here teams is the caller's list, which hides the field of the same name; each stage's team
    /// is appended to it.
    /// </summary>
    public GIShareGameData CreateRandomTeam(int keeperLevel, int stageCount, ref List<WizardsChosenTeam> teams) {
        GIShareGameData shareData = new GIShareGameData();
        // The int overload excludes its upper bound, so the seed is 0 to int.MaxValue - 1.
        shareData.randSeed = UnityEngine.Random.Range(0, int.MaxValue);
        shareData.backgroundType = BackgroundType.Random;
        shareData.stages = new List<StageDef>();
        shareData.userName = Localization.Instance.GetText("FindMatchMenu.WizardsChosenBtn");
        shareData.userID = "Wizard's Chosen";
        shareData.keeperLevel = keeperLevel;
        List<UnitCode> excludedUnits = new List<UnitCode>();
        int lowerLevel = keeperLevel;
        // Units sit slightly below the keeper level: level 20 gives 5000/400 = 12, capped at 6, so
        // 0 to 5 is subtracted; level 40 gives 3, so 0 to 2. From level 71 the quotient is 0 and
        // nothing is subtracted, and the result never drops below 1.
        int levelDiff = (int)(5000f / Mathf.Pow(keeperLevel, 2));
        lowerLevel -= UnityEngine.Random.Range(0, Mathf.Min(6,levelDiff));
        lowerLevel = Mathf.Max(1, lowerLevel);
        // Enchant level for regular skills: level 40 gives 8 - 1 = 7, and level 30 gives 6 - 1 =
        // 5, then 4 after the extra decrement for levels 30 and below.
        int soulSkillEnchantLevel = Mathf.RoundToInt(keeperLevel / 5f)-1;
        if (keeperLevel <= 30) {
            soulSkillEnchantLevel--;
        }
        // Soul skill rank rises from 1 at level 30 or below to 7 at level 54 and above; ranks
        // above 3, reached at level 45, also grant the second passive skill.
        int soulSkillRank = 1;
        if (keeperLevel <= 30) {
            soulSkillRank = 1;
        }
        else if (keeperLevel <= 35) {
            soulSkillRank = 2;
        }
        else if (keeperLevel <= 44) {
            soulSkillRank = 3;
        } else if (keeperLevel <= 47) {
            soulSkillRank = 4;
        } else if (keeperLevel <= 49) {
            soulSkillRank = 5;
        } else if (keeperLevel <= 53) {
            soulSkillRank = 6;
        } else {
            soulSkillRank = 7;
        }
        // Half the time, or always when the profile's debug flag is set, stages use fully random
        // teams instead of predefined ones.
        bool useRandomTeam = UnityEngine.Random.Range(0f,1f) < 0.5f;
        if (Secure.PlayerProfile.Instance.tower.pvpData.debugWizardsChosenAlwaysForceRandomTeam) {
            useRandomTeam = true;
        }
        if (useRandomTeam) {
            Debug.Log("Random wizard's chosen team");
        }
        // Shared by every stage on the random route, so no unit code repeats across the whole
        // opponent.
        List<UnitCode> disabledRandomUnits = new List<UnitCode>();
        for (int i = 0; i < stageCount; i++) {
            StageDef stage = new StageDef();
            WizardsChosenTeam team = null;
            if (useRandomTeam) {
                team = CreateRandomTeam(disabledRandomUnits, keeperLevel);
            } else {
                team = GetRandomTeam(keeperLevel, ref excludedUnits);
            }
            teams.Add(team);
            stage.formation = team.formation;
            Vector2[] teamFormationOrder = GetFormation(team.formation);
            stage.units = new List<TeamMemberDef>();
            int unitIndex = 0;
            foreach (var teamUnit in team.units) {
                float aiSoulSkillChance = teamUnit.soulSkillChance;
                WizardsChosenUnit unit = GetUnit(teamUnit.heroID);
                // The hero ID resolves to a unit, and its unit code resolves to the asset that
                // supplies the soul skill and the weapon and armor classes.
                UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(unit.unitCode);
                List<SkillCode> skills = new List<SkillCode>();
                skills.AddRange(unit.activeSkills);
                skills.Add(unit.passiveSkills[0]);
                if (soulSkillRank > 3) {
                    skills.Add(unit.passiveSkills[1]);
                }
                // The unit index must stay below four, the size of the formation array.
                int positionX = (int)teamFormationOrder[unitIndex].x;
                int positionY = (int)teamFormationOrder[unitIndex].y;
                // The member uses the lowered level, while the weapon and armor below use the full
                // keeperLevel.
                TeamMemberDef memberDef = TeamMemberDef.CreateTeamMember(unitAsset.unitCode, positionX, positionY, lowerLevel);
                memberDef.aiSoulSkillChance = aiSoulSkillChance;
                memberDef.AddSkills(skills, soulSkillEnchantLevel);
                // The soul skill is added on its own at soulSkillRank, not at
                // soulSkillEnchantLevel.
                memberDef.AddSkill(unitAsset.soulSkillDef.skillAsset.skillCode, soulSkillRank);

                AddWeapon(memberDef, keeperLevel);
                AddArmor(memberDef, keeperLevel);

                stage.units.Add(memberDef);
                unitIndex++;
            }
            shareData.stages.Add(stage);
        }
        return shareData;
    }

}
