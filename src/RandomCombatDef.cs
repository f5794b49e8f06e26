/*
 * Builds random enemy teams for combat stages. GenerateRandomStage draws a number of monster types
 * and a team size from the configured ranges, GetMonsterTypes picks types whose level window
 * covers the adventure level, and CreateTeam places them on a grid of two rows by three columns.
 * CreateTeam then shares out four levels per adventure level, nudges some members by one and caps
 * the results. The wizard boss variant instead puts a boss, chosen by lord-level tier, in row 1
 * column 1 and three minions across row 0. The lord level from the player profile caps monster
 * levels and also sets the wizard tower level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Secure;

[System.Serializable]
public class RandomCombatDef
{
    /// <summary>
    /// Both the type-count and team-size ranges are inclusive, because the callers pass max + 1 as
    /// Random.Range's exclusive upper bound.
    /// </summary>
    public int minMonsterTypeCount = 2;
    public int maxMonsterTypeCount = 3;
    public int minTeamSize = 2;
    public int maxTeamSize = 6;
    public int maxMonsterLevel = 65;
    /// <summary>
    /// Chance for each member, from 0 to 1, that its shared-out level moves by one in either
    /// direction.
    /// </summary>
    public float changeMonsterLevelChance = 0.2f;

    public RandomCombatDef()
    {
    }

    /// <summary>
    /// Caps a level at twice the lord level. With lord level 12, monsters are held to 24.
    /// </summary>
    public int ClampMaxMonsterLevel(int level)
    {
        int maxLevel = (int)Secure.PlayerProfile.Instance.lordLevel * 2;
        if (level > maxLevel)
        {
            level = maxLevel;
        }
        return level;
    }

    /// <summary>
    /// Skips hidden units; when includeDroppable is false, only droppable monsters pass. The result
    /// is sorted ascending by maxLevel, so the highest indices hold the monsters with the highest
    /// maxLevel.
    /// </summary>
    private List<UnitAsset> GetSortedMonsters(bool includeDroppable)
    {
        List<UnitAsset> monsters = new List<UnitAsset>();
        foreach (UnitAsset monster in DataAsset.Instance.def.monsters)
        {
            if (monster.hiddenUnit == false)
            {
                if (includeDroppable || monster.droppable)
                {
                    monsters.Add(monster);
                }
            }
        }

        //sort the monsters so the client has a consistent list of allowed monsters
        monsters.Sort((x, y) => x.maxLevel.CompareTo(y.maxLevel));
        return monsters;
    }

    /// <summary>
    /// Returns exactly opponentTypeCount entries. With two or more, the first is drawn from
    /// front-capable candidates, the second from back-capable ones and the rest from any candidate.
    /// Each pick is removed from possibleMonsters so later random picks skip it.
    /// </summary>
    private List<UnitAsset> GetMonsterTypes(int adventureLevel, int opponentTypeCount)
    {
        List<UnitAsset> possibleMonsters = new List<UnitAsset>();//monsters that match the level range
        List<UnitAsset> possFrontRowMonsters = new List<UnitAsset>();//possible monsters that can go in the front row
        List<UnitAsset> possBackRowMonsters = new List<UnitAsset>();//possible monsters that can go in the back row
        List<UnitAsset> monsters = GetSortedMonsters(false);

        foreach (UnitAsset monster in monsters)
        {
            if (monster.droppable == false)
            {
                Debug.LogError("Can only include droppable monsters");
            }

            // A monster qualifies when the adventure level lies inside its inclusive minLevel to
            // maxLevel window and it is enabled for random combat. Either placing puts it in both
            // row lists.
            if (adventureLevel >= monster.minLevel && adventureLevel <= monster.maxLevel && monster.enableInRandomCombat && monster.droppable)
            {
                possibleMonsters.Add(monster);
                if ((monster.placing == UnitPlacing.Either) || (monster.placing == UnitPlacing.Front))
                {
                    possFrontRowMonsters.Add(monster);
                }
                if ((monster.placing == UnitPlacing.Either) || (monster.placing == UnitPlacing.Back))
                {
                    possBackRowMonsters.Add(monster);
                }
            }
        }

        // Fallback for when the level window cannot supply a front candidate, a back candidate, or
        // enough types.
        if (possFrontRowMonsters.Count == 0 || possBackRowMonsters.Count == 0 || possibleMonsters.Count < opponentTypeCount)
        {
            //add the strongest monsters instead
            possibleMonsters.Clear();
            possFrontRowMonsters.Clear();
            possBackRowMonsters.Clear();

            // Walks down from the highest maxLevel and ignores level windows. It stops once both
            // row lists have a candidate and more than 20 monsters are collected, or when the list
            // runs out.
            for (int i = monsters.Count - 1; i >= 0; i--)
            {
                UnitAsset monster = monsters[i];
                if (monster.enableInRandomCombat && monster.droppable)
                {
                    possibleMonsters.Add(monster);
                    if ((monster.placing == UnitPlacing.Either) || (monster.placing == UnitPlacing.Front))
                    {
                        possFrontRowMonsters.Add(monster);
                    }
                    if ((monster.placing == UnitPlacing.Either) || (monster.placing == UnitPlacing.Back))
                    {
                        possBackRowMonsters.Add(monster);
                    }
                    if (possFrontRowMonsters.Count > 0 && possBackRowMonsters.Count > 0 && possibleMonsters.Count > 20)
                    {
                        break;//get out of loop and select opponents from these lists
                    }
                }
            }
            Debug.LogWarning("Outside range. Adding strongest monsters");
        }

        List<UnitAsset> opponentTypes = new List<UnitAsset>();
        if (opponentTypeCount == 1)//only opponent
        {
            UnitAsset randomMonster = possibleMonsters[UnityEngine.Random.Range(0, possibleMonsters.Count)];
            possibleMonsters.Remove(randomMonster);
            opponentTypes.Add(randomMonster);
        }
        else
        {
            while (opponentTypes.Count < opponentTypeCount)
            {//get the opponent types
                if (opponentTypes.Count == 0)//select front row monster first
                {
                    UnitAsset randomMonster = null;
                    //get a random front row monster
                    randomMonster = possFrontRowMonsters[UnityEngine.Random.Range(0, possFrontRowMonsters.Count)];
                    opponentTypes.Add(randomMonster);
                    possibleMonsters.Remove(randomMonster);
                }
                else if (opponentTypes.Count == 1)//select back row monster
                {
                    //select a back row monster, but a diff one than the front row monster
                    UnitAsset randomMonster = null;
                    // Up to 10 draws are made to find a back-row type different from the front
                    // pick. If all 10 repeat the front pick, that duplicate is kept, which is what
                    // happens when the only back-capable type is the front pick with Either
                    // placing.
                    for (int i = 0; i < 10; i++)
                    {
                        randomMonster = possBackRowMonsters[UnityEngine.Random.Range(0, possBackRowMonsters.Count)];
                        if (randomMonster != null)
                        {
                            if (opponentTypes.Contains(randomMonster) == false)
                            {
                                break;
                            }
                        }
                    }
                    opponentTypes.Add(randomMonster);
                    // The front and back picks are both gone from possibleMonsters before the
                    // third and later picks are drawn from it.
                    possibleMonsters.Remove(randomMonster);
                }
                else
                {
                    //randomly select a monster type
                    UnitAsset randomMonster = possibleMonsters[UnityEngine.Random.Range(0, possibleMonsters.Count)];
                    possibleMonsters.Remove(randomMonster);
                    opponentTypes.Add(randomMonster);
                }
            }
        }
        return opponentTypes;
    }//end of GetMonsterTypes

    /// <summary>
    /// Builds one enemy slot with an empty skill list, hp set to -1 and level defaulting to 0.
    /// CreateTeam overwrites the level later, while the wizard boss path passes it here.
    /// </summary>
    private TeamMemberDef CreateTeamMember(UnitAsset unit, int row, int column, int monsterLevel = 0)
    {
        TeamMemberDef teamMember = new TeamMemberDef();
        teamMember.row = row;
        teamMember.column = column;
        teamMember.skills = new List<SkillLevelDef>();
        teamMember.unitCode = unit.unitCode;
        teamMember.hp = -1;
        teamMember.level = monsterLevel;
        return teamMember;
    }

    /// <summary>
    /// Claims a random free column in a three-slot row by marking it true, so the caller's array
    /// tracks which cells are taken across calls. Returns -1 when all three columns are taken.
    /// </summary>
    private int GetRandomColumn(ref bool[] columns)
    {
        List<int> freeColumns = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            if (columns[i] == false)
            {
                freeColumns.Add(i);
            }
        }

        if (freeColumns.Count == 0)
        {
            return -1;
        }

        int randomColumn = freeColumns[UnityEngine.Random.Range(0, freeColumns.Count)];
        columns[randomColumn] = true;

        return randomColumn;
    }

    /// <summary>
    /// Picks the front or back row with even odds and falls back to the other row when the first is
    /// full. If both are full, col ends at -1 and row is left as the second row tried. The grid has
    /// six cells, the same as the default maxTeamSize.
    /// </summary>
    public void GetRandomCell(ref bool[] frontRowColumns, ref bool[] backRowColumns, ref int row, ref int col)
    {
        //select randomly between front/back row first
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            row = 0;
            col = GetRandomColumn(ref frontRowColumns);
            if (col == -1)
            {
                row = 1;
                col = GetRandomColumn(ref backRowColumns);
                if (col == -1)
                {
                    Debug.LogError("GetRandomCell front row error");
                }
            }
        }
        else
        {
            row = 1;
            col = GetRandomColumn(ref backRowColumns);
            if (col == -1)
            {
                row = 0;
                col = GetRandomColumn(ref frontRowColumns);
                if (col == -1)
                {
                    Debug.LogError("GetRandomCell back row error");
                }
            }
        }
    }

    /// <summary>
    /// Matches placing exactly, so a monster with Either placing does not count as Front or Back.
    /// When nothing matches, it recurses with anyPlacing set and picks from the whole list.
    /// </summary>
    private UnitAsset GetRandomPlacingAsset(List<UnitAsset> monsterTypes, UnitPlacing placing, bool anyPlacing = false)
    {
        List<UnitAsset> placingMonsters = new List<UnitAsset>();

        foreach (UnitAsset monster in monsterTypes)
        {
            if (monster.placing == placing || anyPlacing)
            {
                placingMonsters.Add(monster);
            }
        }

        if (placingMonsters.Count == 0)
        {
            return GetRandomPlacingAsset(monsterTypes, UnitPlacing.Either, true);
        }

        return placingMonsters[UnityEngine.Random.Range(0, placingMonsters.Count)];
    }

    /// <summary>
    /// Adds teamSize members to floorTeam and shares distributeLevels among them. The caller's
    /// monsterTypes list is reordered in place, because each chosen type is moved to its end.
    /// </summary>
    private void CreateTeam(List<TeamMemberDef> floorTeam, List<UnitAsset> monsterTypes, int teamSize, int distributeLevels)
    {
        bool[] frontRowColumns = new bool[3];
        bool[] backRowColumns = new bool[3];
        int row = 0;
        int col = 0;
        UnitAsset monster = null;
        if (monsterTypes.Count == 1)
        {
            Debug.LogError("Should have more than 1 type");
            monster = monsterTypes[0];
            for (int i = 0; i < teamSize; i++)
            {
                GetRandomCell(ref frontRowColumns, ref backRowColumns, ref row, ref col);
                floorTeam.Add(CreateTeamMember(monster, row, col));
            }
        }
        else
        {
            //set the front row monster first
            monster = GetRandomPlacingAsset(monsterTypes, UnitPlacing.Front);
            monsterTypes.Remove(monster);
            monsterTypes.Add(monster);//move to the end of the list
            GetRandomCell(ref frontRowColumns, ref backRowColumns, ref row, ref col);
            floorTeam.Add(CreateTeamMember(monster, row, col));
            //figure out the back row
            monster = GetRandomPlacingAsset(monsterTypes, UnitPlacing.Back);
            monsterTypes.Remove(monster);
            monsterTypes.Add(monster);//move to the end of the list
            GetRandomCell(ref frontRowColumns, ref backRowColumns, ref row, ref col);
            floorTeam.Add(CreateTeamMember(monster, row, col));

            for (int i = 2; i < teamSize; i++)
            {
                // The index cycles 0, 1, 2, and so on, over the list as it is reordered after
                // every pick, so a type can be chosen again soon after its last use.
                int index = (i - 2) % monsterTypes.Count;
                monster = monsterTypes[index];
                //move the monster to the end of the list
                monsterTypes.Remove(monster);
                monsterTypes.Add(monster);

                GetRandomCell(ref frontRowColumns, ref backRowColumns, ref row, ref col);
                floorTeam.Add(CreateTeamMember(monster, row, col));
            }
        }

        //make sure we don't have just one monster type per battle
        int uniqueMonsterCount = 1;
        // Counts changes between neighbouring entries of the reordered list, which reaches 1 only
        // when every entry is the same type. The result is only logged.
        UnitAsset lastAssetType = monsterTypes[0];
        for (int i = 1; i < monsterTypes.Count; i++)
        {
            if (lastAssetType != monsterTypes[i])
            {
                uniqueMonsterCount++;
                lastAssetType = monsterTypes[i];
            }
        }
        if (uniqueMonsterCount <= 1)
        {
            Debug.LogError("Need two or more unique monsters");
        }
        // Splits the levels evenly and hands the remainder out one level at a time from the front.
        // At adventure level 5, the 20 levels over 3 members give 6 each, then the first two get
        // 7, for 7, 7, 6.
        int evenLevel = distributeLevels / floorTeam.Count;
        int remander = distributeLevels % floorTeam.Count;
        foreach (TeamMemberDef teamMember in floorTeam)
        {
            teamMember.level = evenLevel;
        }
        // The remainder is always smaller than the team size, so a single pass of the inner loop
        // spends all of it.
        while (remander > 0)
        {
            foreach (TeamMemberDef teamMember in floorTeam)
            {
                if (remander > 0)
                {
                    teamMember.level++;
                    remander--;
                }
            }
        }
        // Each member may move one level independently. A decrease is skipped at level 1 or below,
        // so a member left at 0 by the even split can only stay at 0 or rise.
        foreach (TeamMemberDef teamMember in floorTeam)
        {
            if (UnityEngine.Random.Range(0f, 1f) < changeMonsterLevelChance)
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    if (teamMember.level > 1)
                    {
                        teamMember.level--;
                    }
                }
                else
                {
                    teamMember.level++;
                }
            }
        }
        // Caps first at maxMonsterLevel and then at twice the lord level. No lower bound is
        // enforced here.
        foreach (TeamMemberDef teamMember in floorTeam)
        {
            if (teamMember.level > maxMonsterLevel)
            {
                teamMember.level = maxMonsterLevel;
            }
            teamMember.level = ClampMaxMonsterLevel(teamMember.level);
        }
    }

    /// <summary>
    /// Computes lordLevel - 5 + lordLevel × floor / 25, rounds it, and clamps it to 1 through the
    /// max lord level. Lord level 20 on floor 10 gives 20 - 5 + 8 = 23.
    /// </summary>
    public int GetWizardTowerAdventureLevel(int floor)
    {
        int lordLevel = (int)Secure.PlayerProfile.Instance.lordLevel;
        int level = Mathf.RoundToInt(lordLevel - 5 + (lordLevel * floor) / 25f);
        level = Mathf.Max(1, level);
        level = Mathf.Min(DataAsset.Instance.def.formulas.MaxLordLevel(), level);
        return level;
    }

    /// <summary>
    /// Uses the active Wizards Tower event's score plus 1 as the floor, so a score of 0 means floor
    /// 1.
    /// </summary>
    public int GetWizardTowerAdventureLevel()
    {
        var gameEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.WizardsTower);
        return this.GetWizardTowerAdventureLevel((int)gameEvent.score + 1);
    }

    /// <summary>
    /// Tier by lord level: up to 20 is 1, 21 to 30 is 2, 31 to 40 is 3, and anything above is 4.
    /// </summary>
    public int GetWizardBossLevel()
    {
        int lordLevel = (int)Secure.PlayerProfile.Instance.lordLevel;

        if (lordLevel <= 20)
        {
            return 1;
        }
        else if (lordLevel <= 30)
        {
            return 2;
        }
        else if (lordLevel <= 40)
        {
            return 3;
        }
        else
        {
            return 4;
        }
    }

    /// <summary>
    /// Clears floorTeam and rebuilds it with every member at keeperLevel + 10. The maxMonsterLevel
    /// and lord-level caps used by CreateTeam are not applied on this path.
    /// </summary>
    public void GenerateRandomWizardBossFightStage(List<TeamMemberDef> floorTeam, int adventureLevel, int keeperLevel)
    {
        DataDefAsset dataDef = DataAsset.Instance.def;
        floorTeam.Clear();

        int minAdventureLevel = 1;
        if (adventureLevel < minAdventureLevel)
        {
            adventureLevel = minAdventureLevel;
        }

        //get the number of monster types
        int monsterTypeCount = 3;//one boss and minions (different minions each time)
        UnitCode bossType = UnitCode.None;
        int evenLevel = keeperLevel + 10;
        int bossLevel = GetWizardBossLevel();
        // Each tier offers three candidate bosses, drawn with equal odds.
        if (bossLevel <= 1)
        {
            UnitCode[] bosses = new UnitCode[] { UnitCode.WizardBossCold1, UnitCode.WizardBossFire1, UnitCode.WizardBossShadow1 };
            bossType = bosses[UnityEngine.Random.Range(0, bosses.Length)];
        }
        else if (bossLevel <= 2)
        {
            UnitCode[] bosses = new UnitCode[] { UnitCode.WizardBossCold2, UnitCode.WizardBossFire2, UnitCode.WizardBossShadow2 };
            bossType = bosses[UnityEngine.Random.Range(0, bosses.Length)];
        }
        else if (bossLevel <= 3)
        {
            UnitCode[] bosses = new UnitCode[] { UnitCode.WizardBossCold3, UnitCode.WizardBossFire3, UnitCode.WizardBossShadow3 };
            bossType = bosses[UnityEngine.Random.Range(0, bosses.Length)];
        }
        else
        {
            UnitCode[] bosses = new UnitCode[] { UnitCode.WizardBossCold4, UnitCode.WizardBossFire4, UnitCode.WizardBossShadow4 };
            bossType = bosses[UnityEngine.Random.Range(0, bosses.Length)];
        }

        // adventureLevel affects only which minion types are chosen. The three returned types fill
        // row 0, columns 0 to 2, and may contain a repeat.
        List<UnitAsset> monsterTypes = GetMonsterTypes(adventureLevel, monsterTypeCount);
        floorTeam.Add(CreateTeamMember(dataDef.GetUnit(bossType), 1, 1, evenLevel));
        for (int i = 0; i < 3; i++)
        {
            floorTeam.Add(CreateTeamMember(monsterTypes[i % (monsterTypes.Count)], 0, i, evenLevel));
        }
    }

    /// <summary>
    /// Raises adventureLevel to at least 1 and gives the team 4 levels per adventure level to
    /// share. At level 10 with 4 members, that is 40 levels, or level 10 each before the nudges and
    /// caps.
    /// </summary>
    public void GenerateRandomStage(List<TeamMemberDef> floorTeam, int adventureLevel)
    {
        floorTeam.Clear();

        int minAdventureLevel = 1;
        if (adventureLevel < minAdventureLevel)
        {
            adventureLevel = minAdventureLevel;
        }

        //get the number of monster types
        int monsterTypeCount = UnityEngine.Random.Range(minMonsterTypeCount, maxMonsterTypeCount + 1);
        int totalLevels = 4 * adventureLevel;

        List<UnitAsset> monsterTypes = GetMonsterTypes(adventureLevel, monsterTypeCount);
        int teamSize = UnityEngine.Random.Range(minTeamSize, maxTeamSize + 1);
        CreateTeam(floorTeam, monsterTypes, teamSize, totalLevels);
    }
}
